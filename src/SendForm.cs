/*
 * A modal dialog that collects a phone number, name, address and memo and sends them with the spec
 * text it was given. Fields sit at fixed coordinates, and Row stacks them top to bottom. FormatTel
 * reformats the phone box on every change. Send checks the phone, posts through Relay.Send on the
 * UI thread, then either shows the error and stays open or confirms and closes.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ObvoTec
{
    // 연락처와 함께 사양을 매장으로 보내는 창
    internal class SendForm : Form
    {
        private readonly string spec;
        private readonly TextBox phone = new TextBox();
        private readonly TextBox name = new TextBox();
        private readonly TextBox address = new TextBox();
        private readonly TextBox memo = new TextBox();
        private readonly Label status = new Label();

        public SendForm(string spec)
        {
            this.spec = spec;
            Text = "매장으로 사양 보내기";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false; MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;

            // Memo must be multiline, with its height set before Row, because Row sizes the row
            // and the next y from box.Height. AcceptsReturn lets Enter add a line here instead of
            // pressing send.
            memo.Multiline = true; memo.AcceptsReturn = true; memo.ScrollBars = ScrollBars.Vertical; memo.Height = 90;
            int y = Row("연락처", phone, 12);
            y = Row("이름", name, y);
            y = Row("주소", address, y);
            y = Row("메모", memo, y);
            status.SetBounds(12, y, 396, 36);
            Controls.Add(status);

            Button send = new Button();
            send.Text = "보내기"; send.SetBounds(232, y + 40, 85, 28); send.Click += Send;
            Button cancel = new Button();
            cancel.Text = "취소"; cancel.SetBounds(323, y + 40, 85, 28); cancel.DialogResult = DialogResult.Cancel;
            Controls.Add(send); Controls.Add(cancel);
            AcceptButton = send; CancelButton = cancel;
            // The height is y + 40 for the button top, 28 for the button, and 12 for the margin.
            ClientSize = new Size(420, y + 80);

            // The number is reformatted as it is typed, with the caret kept at the end.
            phone.TextChanged += delegate
            {
                string f = FormatTel(phone.Text);
                // Assigning Text raises TextChanged again; on that pass the text is already
                // formatted, so this check ends the recursion.
                if (f == phone.Text) return;
                phone.Text = f;
                phone.SelectionStart = f.Length;
            };
        }

        private int Row(string label, TextBox box, int y)
        {
            Label l = new Label();
            l.Text = label; l.SetBounds(12, y + 3, 70, 20);
            box.SetBounds(90, y, 318, box.Height);
            Controls.Add(l); Controls.Add(box);
            return y + box.Height + 10;
        }

        private void Send(object sender, EventArgs e)
        {
            // One digit is enough to pass; "abc-" gives empty, and nothing is sent. The formatted
            // text, not the bare digits, goes into the payload.
            if (FormatTel(phone.Text) == String.Empty) { status.Text = "연락처를 입력해 주세요."; phone.Focus(); return; }
            string error = Relay.Send(Relay.Payload(phone.Text, name.Text, address.Text, memo.Text, spec));
            if (error != null) { status.Text = "보내지 못했어요: " + error; return; }
            MessageBox.Show(this, "사양을 보냈어요. 매장에서 곧 연락드릴게요.", Text);
            Close();
        }

        // 숫자만 남겨 최대 11자리, 입력 중에도 02(서울)/휴대폰·지역번호 형식으로 하이픈을 넣는다
        public static string FormatTel(string input)
        {
            string d = Regex.Replace(input ?? String.Empty, "[^0-9]", String.Empty);
            if (d.Length > 11) d = d.Substring(0, 11);
            if (d.StartsWith("02"))
            {
                if (d.Length <= 2) return d;
                if (d.Length < 6) return "02-" + d.Substring(2);
                // Worked example: "021234567" (9 digits) gives 02-123-4567. At 10 or 11 digits the
                // middle group grows to four.
                if (d.Length < 10) return "02-" + d.Substring(2, 3) + "-" + d.Substring(5);
                return "02-" + d.Substring(2, 4) + "-" + d.Substring(6);
            }
            if (d.Length <= 3) return d;
            if (d.Length <= 6) return d.Substring(0, 3) + "-" + d.Substring(3);
            if (d.Length <= 10) return d.Substring(0, 3) + "-" + d.Substring(3, 3) + "-" + d.Substring(6);
            return d.Substring(0, 3) + "-" + d.Substring(3, 4) + "-" + d.Substring(7);
        }
    }
}
