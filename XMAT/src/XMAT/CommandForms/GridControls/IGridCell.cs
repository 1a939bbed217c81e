/*
 * Grid cell contract: validated attribute setting, an evaluator, and initialization.
 */
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
    interface IGridCell
    {
        ValidateResult SetAttribute(string name, string value);

        Evaluator Evaluator { get; }

        void Initialize();
    }
}
