using System.Drawing;
using System.Windows.Forms;
using Sunny.UI;

namespace Obsalin
{
    partial class FrmIndonetworkCoIdSetting
    {
        private void InitializeComponent()
        {
            Tab1 = new UITabControl { Dock = DockStyle.Fill };
            TabOptions = new TabPage();
            TabFilters = new TabPage();
            Tab1.TabPages.AddRange(new[] { TabOptions, TabFilters });

            Put(TabOptions, LblLogin = new UILabel(), 10, 10, 300);
            Put(TabOptions, LblUsername = new UILabel(), 10, 40);
            Put(TabOptions, Username = new UITextBox(), 130, 40, 200);
            Put(TabOptions, LblPassword = new UILabel(), 10, 70);
            Put(TabOptions, Password = new UITextBox { PasswordChar = '*' }, 130, 70, 200);
            Put(TabOptions, LblOptions = new UILabel(), 10, 105, 300);
            Put(TabOptions, IsSaveOnlyHasPhone = new UICheckBox(), 10, 130, 300);
            Put(TabOptions, LblInterval = new UILabel(), 10, 165, 300);
            Put(TabOptions, LblIntervalList = new UILabel(), 10, 195);
            Put(TabOptions, IntervalListMin = new UITextBox(), 130, 195, 50);
            Put(TabOptions, LblDash1 = new UILabel { Text = "-" }, 185, 195, 15);
            Put(TabOptions, IntervalListMax = new UITextBox(), 205, 195, 50);
            Put(TabOptions, LblSecond1 = new UILabel(), 260, 195);
            Put(TabOptions, LblIntervalNextPage = new UILabel(), 10, 225);
            Put(TabOptions, IntervalNextPageMin = new UITextBox(), 130, 225, 50);
            Put(TabOptions, LblDash2 = new UILabel { Text = "-" }, 185, 225, 15);
            Put(TabOptions, IntervalNextPageMax = new UITextBox(), 205, 225, 50);
            Put(TabOptions, LblSecond2 = new UILabel(), 260, 225);
            Put(TabOptions, LblIntervalDetail = new UILabel(), 10, 255);
            Put(TabOptions, IntervalDetailMin = new UITextBox(), 130, 255, 50);
            Put(TabOptions, LblDash3 = new UILabel { Text = "-" }, 185, 255, 15);
            Put(TabOptions, IntervalDetailMax = new UITextBox(), 205, 255, 50);
            Put(TabOptions, LblSecond3 = new UILabel(), 260, 255);
            Put(TabOptions, BtnReset = new UISymbolButton(), 10, 295, 150);

            PhoneFormat = new UIComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            PhoneFormat.Items.AddRange(new object[] { "<span class=\"f16\">+62</span> Indonesia", "<span class=\"f16\">0</span> Lokal" });
            Put(TabFilters, LblPhoneFormat = new UILabel { Text = "Phone format" }, 10, 10, 130);
            Put(TabFilters, PhoneFormat, 150, 10, 300);
            Put(TabFilters, LblFilterPhoneInitial = new UILabel { Text = "Phone initials" }, 10, 45, 130);
            Put(TabFilters, FilterPhoneInitial = new UITextBox(), 150, 45, 300);
            Put(TabFilters, FilterPhoneInitialInfo = new UILabel { UseMnemonic = false }, 10, 75, 440);
            Put(TabFilters, LblFilterUrls = new UILabel(), 10, 105, 300);
            Put(TabFilters, FilterUrls = new UITextBox { Multiline = true, AcceptsReturn = true, ScrollBars = ScrollBars.Vertical, Height = 150 }, 10, 130, 440);

            ClientSize = new Size(480, 400);
            Controls.Add(Tab1);
            Tab1.BringToFront();

            Load += FrmIndonetworkCoIdSetting_Load;
            PhoneFormat.SelectedIndexChanged += PhoneFormat_SelectedIndexChanged;
            FilterPhoneInitial.TextChanged += FilterPhoneInitial_TextChanged;
            IsSaveOnlyHasPhone.CheckedChanged += IsSaveOnlyHasPhone_CheckedChanged;
            BtnReset.Click += BtnReset_Click;
            btnOK.Click += btnOK_Click;
        }

        private static void Put(Control parent, Control control, int x, int y, int width = 110)
        {
            control.SetBounds(x, y, width, control.Height);
            parent.Controls.Add(control);
        }
    }
}
