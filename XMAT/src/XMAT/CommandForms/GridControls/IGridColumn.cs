/*
 * Grid column contract addressed by row index: reads and writes cell text, exposes each cell's XML
 * value element and evaluator, and reports whether the column is key or non-key.
 */
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
    interface IGridColumn
    {
        string GetCellValue(int rowIndex);
        void SetCellValue(int rowIndex, string value);

        bool IsKeyColumn { get; }
        bool IsNonKeyColumn { get; }

        string LabelText { get; set; }

        XmlElement GetCellValueElement(int rowIndex);

        Evaluator CreateCellEvaluator(int rowIndex);

        Evaluator GetCellEvaluator(int rowIndex);

    }
}
