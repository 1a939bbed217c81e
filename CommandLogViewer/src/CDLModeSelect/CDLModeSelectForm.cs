using System;
using System.Globalization;
using System.Windows.Forms;
using Util;

namespace CDLModeSelect
{
    /// <summary>
    /// Asks how the command log is decoded: the culture (ja-JP or en-US), which picks the
    /// character encoding and the error message language, and the extension character set of
    /// LCD strings. OK closes with DialogResult.OK, Cancel with Cancel.
    /// </summary>
    public partial class CDLModeSelectForm : Form
    {
        public CDLModeSelectForm()
        {
            this.InitializeComponent();
            foreach (ExtensionLangController.Lang lang in Enum.GetValues(typeof(ExtensionLangController.Lang)))
                this.extentionLangComboBox.Items.Add(lang);
            this.extentionLangComboBox.SelectedIndex = 0;
        }

        public CultureInfo LangCultureInfo
        {
            get { return new CultureInfo(this.japaneseRadioButton.Checked ? "ja-JP" : "en-US"); }
        }

        public ExtensionLangController.Lang ExtentionLang
        {
            get { return (ExtensionLangController.Lang)this.extentionLangComboBox.SelectedItem; }
        }
    }
}
