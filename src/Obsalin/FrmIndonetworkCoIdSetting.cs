/*
 * A settings form that shows the fields of an AppSettings in login, interval and filter controls
 * and copies the edited values back into Session.Cfg. Load fills the controls through SetCfg and
 * only then sets SdhInit, so the phone-prefix preview is rebuilt on edits only after the first
 * fill. The phone format, the save-only-with-phone box and the phone-prefix filter write to
 * Session.Cfg as they change. The login, interval and URL fields reach Session.Cfg only when
 * btnOK_Click succeeds. Reset reloads the controls from a fresh AppSettings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Sunny.UI;

namespace Obsalin
{
    public partial class FrmIndonetworkCoIdSetting : UIEditForm
    {
        AppSession Session { get; set; }
        /// <summary>
        /// Stays false until the Load handler has filled the controls; the change handlers check it
        /// before rebuilding the prefix preview.
        /// </summary>
        bool SdhInit { get; set; } = false;

        private System.ComponentModel.IContainer components = null;
        private Sunny.UI.UITabControl Tab1;
        private System.Windows.Forms.TabPage TabOptions;
        private System.Windows.Forms.TabPage TabFilters;
        private Sunny.UI.UITextBox FilterUrls;
        private Sunny.UI.UILabel LblFilterUrls;
        private Sunny.UI.UILabel LblSecond1;
        private Sunny.UI.UITextBox IntervalListMin;
        private Sunny.UI.UILabel LblIntervalList;
        private Sunny.UI.UILabel LblDash1;
        private Sunny.UI.UITextBox IntervalListMax;
        private Sunny.UI.UILabel LblDash2;
        private Sunny.UI.UITextBox IntervalNextPageMax;
        private Sunny.UI.UILabel LblSecond2;
        private Sunny.UI.UITextBox IntervalNextPageMin;
        private Sunny.UI.UILabel LblIntervalNextPage;
        private Sunny.UI.UILabel LblDash3;
        private Sunny.UI.UITextBox IntervalDetailMax;
        private Sunny.UI.UILabel LblSecond3;
        private Sunny.UI.UITextBox IntervalDetailMin;
        private Sunny.UI.UILabel LblIntervalDetail;
        private Sunny.UI.UISymbolButton BtnReset;
        private Sunny.UI.UITextBox Password;
        private Sunny.UI.UILabel LblPassword;
        private Sunny.UI.UITextBox Username;
        private Sunny.UI.UILabel LblUsername;
        private Sunny.UI.UILabel LblLogin;
        private Sunny.UI.UILabel LblInterval;
        private Sunny.UI.UILabel LblOptions;
        private Sunny.UI.UICheckBox IsSaveOnlyHasPhone;
        private Sunny.UI.UILabel FilterPhoneInitialInfo;
        private Sunny.UI.UITextBox FilterPhoneInitial;
        private Sunny.UI.UILabel LblPhoneFormat;
        private Sunny.UI.UILabel LblFilterPhoneInitial;
        private Sunny.UI.UIComboBox PhoneFormat;

        public FrmIndonetworkCoIdSetting(AppSession session)
        {
            InitializeComponent();
            Session = session;
            // The tab pages take the form's own background colour so they match it.
            TabOptions.BackColor = this.BackColor;
            TabFilters.BackColor = this.BackColor;
            // The form is added to App.TranslateForms, then its captions are set once from the
            // current CT texts.
            App.TranslateForms.Add(this);
            TranslateForm();
        }

        private void PhoneFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            Session.Cfg.PhoneFormat = PhoneFormat.Text;
            // Changing the format changes the country code in the preview, so the preview is
            // rebuilt once loading is done.
            if (SdhInit) SetFilterPhoneInitial();
        }

        private void FrmIndonetworkCoIdSetting_Load(object sender, EventArgs e)
        {
            SetCfg(Session.Cfg);
            // Set after SetCfg, so the control changes made while filling do not each rebuild the
            // preview; one explicit call follows.
            SdhInit = true;
            SetFilterPhoneInitial();
        }

        private void BtnReset_Click(object sender, EventArgs e)
        {
            // A new AppSettings supplies the default values; only the controls are refilled here.
            SetCfg(new AppSettings());
        }

        private void IsSaveOnlyHasPhone_CheckedChanged(object sender, EventArgs e)
        {
            Session.Cfg.IsSaveOnlyHasPhone = IsSaveOnlyHasPhone.Checked;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The value of step is written to the debug log with the error message, to show which
            // stage failed: 0 while the phone fields are stored, 2 while the inputs are checked, 3
            // while they are assigned.
            int step = 0;
            try
            {
                Session.Cfg.PhoneFormat = PhoneFormat.Text;
                Session.Cfg.FilterPhoneInitial = FilterPhoneInitial.Text;
                step = 2;
                // Convert.ToInt32 throws on an empty string, so a blank interval box is treated as
                // 1.
                if (IntervalListMin.Text == "" ) { IntervalListMin.Text = "1"; }
                if (IntervalListMax.Text == "") { IntervalListMax.Text = "1"; }
                if (IntervalNextPageMin.Text == "") { IntervalNextPageMin.Text = "1"; }
                if (IntervalNextPageMax.Text == "") { IntervalNextPageMax.Text = "1"; }
                if (IntervalDetailMin.Text == "") { IntervalDetailMin.Text = "1"; }
                if (IntervalDetailMax.Text == "") { IntervalDetailMax.Text = "1"; }
                // Only one trailing line break is removed; "a\r\nb\r\n\r\n" becomes "a\r\nb\r\n".
                if (FilterUrls.Text.Right(2) == "\r\n") { FilterUrls.Text = FilterUrls.Text.Left(FilterUrls.Text.Length - 2); }
                // Every box is parsed before anything is assigned. A value such as "1.5" or "abc"
                // throws FormatException, and "99999999999" throws OverflowException. The catch
                // then logs "2-" plus the message, and the step-3 fields keep their old values.
                // The phone fields stored at step 0 stay changed.
                foreach (var box in new[] { IntervalListMin, IntervalListMax, IntervalNextPageMin, IntervalNextPageMax, IntervalDetailMin, IntervalDetailMax }) Convert.ToInt32(box.Text); // throws before any setting changes

                step = 3;
                Session.Cfg.Username = Username.Text;
                // The password is kept in Session.Cfg only in its EncryptRSA form; SetCfg turns it
                // back with DecryptRSA and the same key.
                Session.Cfg.Password = Password.Text.EncryptRSA("ENCRYPTION_KEY_PLACEHOLDER");
                Session.Cfg.IsSaveOnlyHasPhone = IsSaveOnlyHasPhone.Checked;
                Session.Cfg.IntervalListMin = Convert.ToInt32(IntervalListMin.Text);
                Session.Cfg.IntervalListMax = Convert.ToInt32(IntervalListMax.Text);
                Session.Cfg.IntervalNextPageMin = Convert.ToInt32(IntervalNextPageMin.Text);
                Session.Cfg.IntervalNextPageMax = Convert.ToInt32(IntervalNextPageMax.Text);
                Session.Cfg.IntervalDetailMin = Convert.ToInt32(IntervalDetailMin.Text);
                Session.Cfg.IntervalDetailMax = Convert.ToInt32(IntervalDetailMax.Text);
                Session.Cfg.FilterUrls = FilterUrls.Text;
                // LastUpdate is stamped only when every assignment above has succeeded.
                Session.LastUpdate = DateTime.Now;
            }
            catch (Exception ex)
            {
                App.Debug($"{step}-{ex.Message}", "IndonetworkOption");
                // The same message goes to the user, in a box titled with the form caption.
                MessageBox.Show(this, ex.Message, Text);
            }
        }

        private void FilterPhoneInitial_TextChanged(object sender, EventArgs e)
        {
            if (SdhInit) SetFilterPhoneInitial();
        }

        public void SetCfg(AppSettings cfg)
        {
            Username.Text = cfg.Username;
            // The box is cleared first, so an empty stored password leaves it blank and does not
            // keep the text already shown.
            Password.Text = "";
            FilterPhoneInitial.Text = cfg.FilterPhoneInitial;
            // FindStringExact returns -1 when no item matches, which leaves the combo box with no
            // selection.
            PhoneFormat.SelectedIndex = PhoneFormat.FindStringExact(cfg.PhoneFormat);
            if (!string.IsNullOrEmpty(cfg.Password))
            {
                Password.Text = cfg.Password.DecryptRSA("ENCRYPTION_KEY_PLACEHOLDER");
            }
            IsSaveOnlyHasPhone.Checked = cfg.IsSaveOnlyHasPhone;
            IntervalListMin.Text = cfg.IntervalListMin.ToString();
            IntervalListMax.Text = cfg.IntervalListMax.ToString();
            IntervalNextPageMin.Text = cfg.IntervalNextPageMin.ToString();
            IntervalNextPageMax.Text = cfg.IntervalNextPageMax.ToString();
            IntervalDetailMin.Text = cfg.IntervalDetailMin.ToString();
            IntervalDetailMax.Text = cfg.IntervalDetailMax.ToString();
            FilterUrls.Text = cfg.FilterUrls;
        }
        public void TranslateForm()
        {
            CT ct = CT.Current;
            Text = ct.Options;
            TabOptions.Text = ct.Options;
            TabFilters.Text = ct.Filters;
            LblLogin.Text = ct.Login;
            LblUsername.Text = ct.Username;
            LblPassword.Text = ct.Password;
            LblOptions.Text = ct.Options;
            IsSaveOnlyHasPhone.Text = ct.IsSaveOnlyHasPhone;
            LblInterval.Text = ct.Interval;
            LblIntervalList.Text = ct.GetList;
            LblIntervalNextPage.Text = ct.NextPage;
            LblIntervalDetail.Text = ct.GetDetail;
            LblSecond1.Text = ct.Seconds;
            LblSecond2.Text = ct.Seconds;
            LblSecond3.Text = ct.Seconds;
            LblFilterUrls.Text = ct.FilterBlockedUrls;
            BtnReset.Text = ct.ResetDefault;
        }

        /// <summary>
        /// Builds the preview of the dialling prefixes that the filter accepts and stores the
        /// space-free filter text in Session.Cfg.
        /// </summary>
        public void SetFilterPhoneInitial()
        {
            string result = "";
            try
            {
                // Spaces are removed before the text is stored, so "8 |||21" is kept as "8|||21".
                FilterPhoneInitial.Text = FilterPhoneInitial.Text.Replace(" ", "");
                Session.Cfg.FilterPhoneInitial = FilterPhoneInitial.Text;
                if (!String.IsNullOrEmpty(PhoneFormat.Text) && !String.IsNullOrEmpty(FilterPhoneInitial.Text))
                {
                    // The country code is the text inside the f16 span of the selected format
                    // item.
                    string code = PhoneFormat.Text.GetBetween("<span class=\"f16\">", "</span>");
                    if (!string.IsNullOrEmpty(FilterPhoneInitial.Text))
                    {
                        // Prefixes are separated by "|||". With code "62" and filter "8|||21", the
                        // items are "628&#160;" and "6221&#160;", and the join gives
                        // "628&#160;&#160;&#160;6221&#160;".
                        string[] prefix = FilterPhoneInitial.Text.Split(new[] { "|||" }, StringSplitOptions.None);
                        List<string> prefixed = new List<string>();
                        foreach (var p in prefix)
                        {
                            prefixed.Add(code + p + "&#160;");
                        }
                        result = string.Join("&#160;&#160;", prefixed);
                    }
                }
            }
            catch (Exception ex)
            {
                // On an error the message is only logged, and the preview is still set from
                // whatever result holds, possibly empty.
                App.Debug(ex.Message, "IndonetworkOption");
            }
            // When either the format or the filter is empty, the label shows only a non-breaking
            // space and the PhoneInitial text.
            FilterPhoneInitialInfo.Text = result + "&#160;" + CT.Current.PhoneInitial;
        }

        protected override void Dispose(bool disposing)
        {
            // Only managed parts are released here, and only when the call comes from Dispose and
            // not from the finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
