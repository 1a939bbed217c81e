/*
 * Shows an error dialog with a message and the UI element where the failure happened, and lets the
 * user inspect or save the data behind it. The constructor captures the time and stores the
 * command name, message and both XML documents. The detail buttons open XPath test windows over
 * the UI or values document, reusing a window already owned by this dialog. Saving writes all
 * stored data into one exceptionData XML file; the save-and-open button then opens it. Closing the
 * dialog closes every window it still owns.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using XPathTest;
using Util;
using System.Drawing;

namespace XMAT.CommandForms
{
    public partial class ExceptionForm : Form
    {
        /// <summary>
        /// Set once in the constructor and written as the date attribute, so a saved file records
        /// when the dialog was built, not when it was saved.
        /// </summary>
        private readonly DateTime occuredDateTime;
        private readonly string commandName;
        private readonly string message;
        private readonly XmlDocument uiXmlDocument;
        private readonly XmlDocument valuesXmlDocument;
        private readonly XmlElement exceptionOccuredUiXmlElement;

        /// <summary>
        /// exceptionOccuredUiXmlElement must not be null because its OuterXml is read below; a null
        /// headerLabelText or iconBitmap keeps the designer's resource defaults.
        /// </summary>
        public ExceptionForm(string commandName, string message, string title, XmlDocument uiXmlDocument, XmlDocument valuesXmlDocument, XmlElement exceptionOccuredUiXmlElement, bool showDetail, string headerLabelText = null, Bitmap iconBitmap = null)
        {
            //フォントサイズ変更対応
            this.Font = CommandForm.GetControlFont(this);
            InitializeComponent();
            this.occuredDateTime = DateTime.Now;
            this.commandName = commandName;
            this.message = message;
            this.uiXmlDocument = uiXmlDocument;
            this.valuesXmlDocument = valuesXmlDocument;
            this.exceptionOccuredUiXmlElement = exceptionOccuredUiXmlElement;

            this.Text = title;
            this.exceptionMessageRichTextBox.Text = string.Format("{0}\n\n{1}", message, exceptionOccuredUiXmlElement.OuterXml);
            // The suggested file name is built from the command name, e.g. "Export" gives
            // "Export_ExceptionData", and the dialog's DefaultExt of xml supplies the extension.
            this.saveDataFileDialog.FileName = string.Format("{0}_ExceptionData", commandName);
            // Hiding the group hides both XPath viewer buttons, so the user can only save or
            // close.
            this.detailGroupBox.Visible = showDetail;

            if( headerLabelText != null)
            {
                this.headerLabel.Text = headerLabelText;
            }
            if( iconBitmap != null)
            {
                this.topLeftPictureBox.BackgroundImage = iconBitmap;
            }
        }

        private void showUiXmlButton_Click(object sender, EventArgs e)
        {
            XPathTestForm xPathTestForm = this.showXPathTestForm(this.uiXmlDocument);

            if (xPathTestForm != null)
            {
                // The element is highlighted both in a new window and in a reused one.
                xPathTestForm.HighlightElement(this.exceptionOccuredUiXmlElement);
            }
        }

        private void showValuesXmlButton_Click(object sender, EventArgs e)
        {
            this.showXPathTestForm(this.valuesXmlDocument);
        }

        private XPathTestForm showXPathTestForm(XmlDocument xmlDocument)
        {
            // The title is the key for reuse, e.g. root "ui" gives "XPathTestForm ui", so
            // documents whose roots share a name share one window.
            string text = string.Format("XPathTestForm {0}", xmlDocument.DocumentElement.Name);
            foreach (Form ownedForm in this.OwnedForms)
            {
                if (ownedForm.Text == text)
                {
                    ownedForm.Activate();
                    return (XPathTestForm)ownedForm;
                }
            }

            XPathTestForm xPathTestForm = new XPathTestForm(xmlDocument);
            xPathTestForm.Text = text;
            xPathTestForm.Owner = this;
            xPathTestForm.Show();
            return xPathTestForm;
        }

        private void saveDataButton_Click(object sender, EventArgs e)
        {
            this.saveDataXmlDocument();
        }

        private string saveDataXmlDocument()
        {
            // A cancelled dialog returns an empty string, which the save-and-open handler treats
            // as nothing saved.
            if (this.saveDataFileDialog.ShowDialog() != DialogResult.OK)
            {
                return string.Empty;
            }

            XmlDocument saveXmlDocument = new XmlDocument();
            // The root element gets three attributes, then a message element, the failing element,
            // and deep copies of both documents' roots in that order.
            XmlElement exceptionDataXmlElement = saveXmlDocument.AppendChild(saveXmlDocument.CreateElement("exceptionData")) as XmlElement;
            {
                // The date uses the current culture's default format.
                exceptionDataXmlElement.SetAttribute("date", this.occuredDateTime.ToString());
                exceptionDataXmlElement.SetAttribute("type", this.Text);
                exceptionDataXmlElement.SetAttribute("commandName", this.commandName);

                exceptionDataXmlElement.AppendChild(saveXmlDocument.CreateElement("message")).AppendChild(saveXmlDocument.CreateTextNode(this.message));

                // CDATA stores the failing element as text, keeping it apart from the imported UI
                // tree that also contains it.
                exceptionDataXmlElement.AppendChild(saveXmlDocument.CreateElement("exceptionOccuredUiXmlElement")).AppendChild(saveXmlDocument.CreateCDataSection(this.exceptionOccuredUiXmlElement.OuterXml));

                // ImportNode is needed because a node owned by another document cannot be appended
                // directly.
                exceptionDataXmlElement.AppendChild(saveXmlDocument.ImportNode(this.uiXmlDocument.DocumentElement, true));
                exceptionDataXmlElement.AppendChild(saveXmlDocument.ImportNode(this.valuesXmlDocument.DocumentElement, true));
            }

            using (XmlTextWriter xmlTextWriter = new XmlTextWriter(this.saveDataFileDialog.FileName, Encoding.UTF8))
            {
                // The file is written as indented UTF-8 and overwrites any existing file chosen in
                // the dialog.
                xmlTextWriter.Formatting = Formatting.Indented;
                saveXmlDocument.Save(xmlTextWriter);
            }

            return this.saveDataFileDialog.FileName;
        }

        private void saveAndOpenDataButton_Click(object sender, System.EventArgs e)
        {
            string saveFilePath = this.saveDataXmlDocument();

            if (!string.IsNullOrEmpty(saveFilePath))
            {
                FileHandler.ShowFileOrDirectoryInRelatedApplication(new FileInfo(saveFilePath));
            }
        }

        private void ExceptionForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Skips windows already disposed so only live XPath viewers are closed with this
            // dialog.
            foreach (Form ownedForm in this.OwnedForms)
            {
                if (!ownedForm.IsDisposed)
                {
                    ownedForm.Close();
                }
            }
        }
    }
}
