/*
 * Shows one PC spec as text and offers ways to pass it on. The constructor picks the Spec and
 * renders it once into the text field. Every button then works from that same string: copy puts it
 * on the clipboard, the site button puts it into a URL, and the send button hands it to SendForm.
 * The layout uses docking only.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace ObvoTec
{
    // 메인 창: 사양 표시, 복사, 사이트/카카오톡 연결, 매장으로 전송
    internal class MainForm : Form
    {
        private readonly string text;
        private readonly Label status = new Label();

        public MainForm()
        {
            // Program sets Demo for every --demo flag, so Demo2 and Demo3 are checked first.
            Spec spec = Program.Demo2 ? Spec.Sample2() : Program.Demo3 ? new Spec() : Program.Demo ? Spec.Sample() : Collector.Collect();
            // The text is rendered once and the window never collects again, so copy, site and
            // send all carry the same text.
            text = spec.ToText();
            Text = "푸른별컴퓨터 사양 확인 " + Config.Version;
            ClientSize = new Size(560, 640);
            StartPosition = FormStartPosition.CenterScreen;

            TextBox box = new TextBox();
            box.Multiline = true; box.ReadOnly = true; box.ScrollBars = ScrollBars.Vertical;
            box.BackColor = Color.White; box.TabStop = false; box.Dock = DockStyle.Fill; box.Text = text;
            // The box is added first so that it is docked last, and its Fill then takes only the
            // space the three bottom rows leave.
            Controls.Add(box);

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom; buttons.AutoSize = true; buttons.Padding = new Padding(6);
            AddButton(buttons, "사양 복사하기", Copy);
            AddButton(buttons, "사이트에서 보기", delegate { Process.Start(SiteUrl(text)); });
            AddButton(buttons, "카카오톡 상담", delegate { Process.Start(Config.Kakao); });
            AddButton(buttons, "매장으로 보내기", delegate { using (SendForm f = new SendForm(text)) f.ShowDialog(this); });
            Controls.Add(buttons);

            status.Dock = DockStyle.Bottom; status.Height = 24; status.Padding = new Padding(6, 4, 6, 0);
            Controls.Add(status);
            Label phone = new Label();
            phone.Dock = DockStyle.Bottom; phone.Height = 24; phone.Padding = new Padding(6, 4, 6, 0);
            phone.Text = "전화 문의 " + Config.Phone;
            Controls.Add(phone);
        }

        public static string SiteUrl(string text)
        {
            // EscapeDataString also encodes &, ?, #, % and spaces, so the whole text stays one
            // query value; " & " becomes "%20%26%20".
            return Config.Site + "?spec=" + Uri.EscapeDataString(text);
        }

        private static void AddButton(Control parent, string label, EventHandler click)
        {
            Button b = new Button();
            b.Text = label; b.AutoSize = true; b.Click += click;
            parent.Controls.Add(b);
        }

        private void Copy(object sender, EventArgs e)
        {
            Clipboard.SetText(text);
            status.Text = "사양을 복사했어요. 원하는 곳에 붙여넣기(Ctrl+V) 하세요.";
        }
    }
}
