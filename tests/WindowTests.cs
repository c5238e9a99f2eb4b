/*
 * Drives the real windows in-process. All walks a control tree, ButtonOf finds a button by its
 * label, and Open sets Program's static demo flags before building MainForm. The tests cover the
 * text each demo flag shows, copying, the site URL, the send dialog's phone check, and the
 * self-test run through Main by reflection. RelayTests.Serve handles the HTTP side.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The tests share the window system, the clipboard and the environment (YP_API, WMI_DATA).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObvoTec.Tests
{
    public class WindowTests
    {
        /// <summary>
        /// The walk is depth-first, each child before its own children, in Controls order, so a
        /// form's controls come in the order they were added.
        /// </summary>
        private static IEnumerable<Control> All(Control c)
        {
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control inner in All(child)) yield return inner;
            }
        }

        private static Button ButtonOf(Form f, string label) { return All(f).OfType<Button>().Single(b => b.Text == label); }

        // Sets the flags as Program.Main does for the given argument and opens the window.
        private static MainForm Open(string arg)
        {
            // All three flags are set every time because they are static and would otherwise carry
            // over from an earlier test; --demo2 and --demo3 also set Demo.
            Program.Demo = arg.StartsWith("--demo");
            Program.Demo2 = arg == "--demo2";
            Program.Demo3 = arg == "--demo3";
            return new MainForm();
        }

        [Fact]
        public void EachDemoFlagShowsItsSpecWithTitleAndPhone()
        {
            string na = "확인하지 못했어요";
            // An empty Spec is expected to show the not-found line under every heading.
            string empty = String.Join(Environment.NewLine, "[푸른별컴퓨터 사양 확인]", "", "■ 모델", na, "", "■ CPU", na, "",
                "■ 메인보드", na, "", "■ 램", na, "", "■ 그래픽카드", na, "", "■ 저장장치", na, "", "■ 윈도우", na);
            Dictionary<string, string> expected = new Dictionary<string, string> {
                { "--demo", Spec.Sample().ToText() }, { "--demo2", Spec.Sample2().ToText() }, { "--demo3", empty } };
            foreach (KeyValuePair<string, string> e in expected)
                using (MainForm f = Open(e.Key))
                {
                    Assert.Equal(e.Value, All(f).OfType<TextBox>().Single().Text);
                    Assert.Equal("푸른별컴퓨터 사양 확인 1.5", f.Text);
                    Assert.Contains(All(f), c => c.Text.Contains("010-0000-0000"));
                }
        }

        [Fact]
        public void CopyPutsTheTextOnTheClipboardAndSaysSo()
        {
            using (MainForm f = Open("--demo"))
            {
                f.Show();
                // The clipboard is seeded first, so the check proves the copy replaced it.
                Clipboard.SetText("old");
                ButtonOf(f, "사양 복사하기").PerformClick();
                Assert.Equal(Spec.Sample().ToText(), Clipboard.GetText());
                Assert.Contains(All(f), c => c.Text.StartsWith("사양을 복사했어요"));
            }
        }

        [Fact]
        public void SiteUrlCarriesTheTextExactly()
        {
            // Characters with meaning in a query are appended. After escaping, no raw & may
            // remain, and unescaping must give the text back exactly.
            string text = Spec.Sample().ToText() + " & ?spec=#%";
            string url = MainForm.SiteUrl(text);
            Assert.StartsWith("https://usedpc-shop.example/?spec=", url);
            // 6 is the length of "?spec=".
            string query = url.Substring(url.IndexOf("?spec=") + 6);
            Assert.DoesNotContain("&", query);
            Assert.Equal(text, Uri.UnescapeDataString(query));
        }

        [Fact]
        public void SendDialogWithoutPhoneSendsNothing()
        {
            string body = RelayTests.Serve(500, delegate
            {
                using (SendForm f = new SendForm("spec"))
                {
                    f.Show();
                    // The phone box is the first TextBox added. "abc-" is reformatted to empty at
                    // once, so Send finds no digits.
                    All(f).OfType<TextBox>().First().Text = "abc-";
                    ButtonOf(f, "보내기").PerformClick();
                    Assert.True(f.Visible);
                    Assert.Contains(All(f), c => c.Text == "연락처를 입력해 주세요.");
                }
            });
            // The listener would have recorded a body had any request gone out.
            Assert.Null(body);
        }

        [Fact]
        public void SelfTestPrintsWorkedExamplesAndSends()
        {
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            string body;
            try
            {
                body = RelayTests.Serve(200, delegate
                {
                    // Main is private and static, so the test reaches it by reflection; console
                    // output is captured and restored in finally.
                    typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)
                        .Invoke(null, new object[] { new[] { "--selftest" } });
                });
            }
            finally { Console.SetOut(console); }
            string[] lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Contains("sizes: 512GB 1TB 2TB", lines);
            Assert.Contains("mem: 8GB 128MB", lines);
            Assert.Contains("ramvendor: Samsung|Samsung|SK hynix|G.Skill|Kingston", lines);
            Assert.Contains("disk: Crucial CT250MX500SSD1|Samsung SSD 870 EVO|Seagate ST1000DM010-2EP102|WDC WDS500G2B0A", lines);
            Assert.Contains("disk2: SK hynix SHPP41-2000GM | SK hynix SHGP31-1000GM | Intel Raid 1 Volume", lines);
            Assert.Contains("maker [SAPPHIRE] PCI\\VEN_1002&DEV_73FF&SUBSYS_E4481DA2&REV_C7", lines);
            Assert.Contains("maker [] PCI\\VEN_10DE&DEV_1F82&SUBSYS_12345678&REV_A1", lines);
            // Exactly eleven phone-format lines are expected, and the printed payload must match
            // what the listener received.
            Assert.Equal(11, lines.Count(l => l.StartsWith("tel ")));
            Assert.Contains("PAYLOAD " + body, lines);
            Assert.Contains("SEND OK", lines);
        }
    }
}
