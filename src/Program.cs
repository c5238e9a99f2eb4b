/*
 * Starts the application. The first command-line argument either runs a console self-test and
 * exits, or sets the public demo flags before the Windows Forms main window opens. The self-test
 * prints the sample spec text and passes fixed inputs through formatting and parsing helpers of
 * other classes, so their output can be inspected without the UI. It sends a network request only
 * when YP_API is set.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObvoTec
{
    internal static class Program
    {
        public static bool Demo;
        public static bool Demo2;
        public static bool Demo3;

        [DllImport("user32.dll")]
        private static extern bool SetProcessDPIAware();

        [STAThread]
        private static void Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "--selftest") { SelfTest(); return; }
            // Any argument starting with "--demo" sets Demo, so "--demo2" sets both Demo and
            // Demo2, and "--demo3" sets both Demo and Demo3.
            Demo = args.Length > 0 && args[0].StartsWith("--demo");
            Demo2 = args.Length > 0 && args[0] == "--demo2";
            Demo3 = args.Length > 0 && args[0] == "--demo3";
            // DPI awareness is requested only on Windows major version 6 and later, before any
            // window is created. A failure is ignored so startup continues.
            try { if (Environment.OSVersion.Version.Major >= 6) SetProcessDPIAware(); } catch { }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }

        private static void SelfTest()
        {
            string t = Spec.Sample().ToText();
            Console.WriteLine(t);
            string url = MainForm.SiteUrl(t);
            Console.WriteLine();
            Console.WriteLine("URL length: " + url.Length);
            Console.WriteLine(url);
            Console.WriteLine("sizes: " + Collector.Size(512110190592) + " " + Collector.Size(1000204886016) + " " + Collector.Size(2000398934016));
            Console.WriteLine("mem: " + Collector.Mem(8589934592) + " " + Collector.Mem(134217728));
            // The name and memo contain quotes, a line break and an @everyone token, so the
            // printed payload shows how Payload treats them.
            string p = Relay.Payload("010-1234-5678", "홍길동 \"테스트\"", "인천 부평구", "주말 방문\n가능해요 @everyone", t);
            Console.WriteLine("PAYLOAD " + p);
            // Sending happens only when YP_API is set. A null return from Relay.Send is printed as
            // OK.
            if (Environment.GetEnvironmentVariable("YP_API") != null)
                Console.WriteLine("SEND " + (Relay.Send(p) ?? "OK"));
            // The digit strings grow from 1 to 11 characters and use different prefixes, showing
            // how FormatTel treats partial and complete numbers.
            foreach (string tv in new[] { "0", "010", "0103", "0103121", "01031216", "01031216667",
                "0212345678", "021234567", "0311234567", "07012345678", "01612345678" })
                Console.WriteLine("tel " + tv + " -> " + SendForm.FormatTel(tv));
            foreach (string m in new[] { "F4-3200C16-8GTZR", "F4-4000C18-8GTZSW", "KF432C16BB/8", "CMK16GX4M2B3200C16", "M378A2K43CB1-CRC", "M471A1K43EB1-CWE", "HMA81GS6CJR8N-VK", "MTA8ATF1G64AZ-3G2J3", "BL8G32C16U4B", "KVR26N19S8/8", "XYZ" })
                Console.WriteLine("rated " + m + " -> " + Collector.RatedSpeed(m));
            Console.WriteLine("disk2: " + Collector.DiskName("NVMe SHPP41-2000GM") + " | " + Collector.DiskName("SHGP31-1000GM") + " | " + Collector.DiskName("Intel Raid 1 Volume"));
            Console.WriteLine("ramvendor: " + Collector.RamVendor("80CE000080CE", "M378A2K43CB1-CRC") + "|" + Collector.RamVendor("00CE00000000", "") + "|" + Collector.RamVendor("Unknown", "HMA81GS6CJR8N-VK") + "|" + Collector.RamVendor("0000", "F4-3200C16-8GVKB") + "|" + Collector.RamVendor("Kingston", "KHX"));
            Console.WriteLine("disk: " + Collector.DiskName("CT250MX500SSD1") + "|" + Collector.DiskName("Samsung SSD 870 EVO") + "|" + Collector.DiskName("ST1000DM010-2EP102") + "|" + Collector.DiskName("WDC WDS500G2B0A"));
            foreach (string mk in new[] { "PCI\\VEN_10DE&DEV_2487&SUBSYS_397D1462&REV_A1\\4&1", "PCI\\VEN_10DE&DEV_2504&SUBSYS_88611043&REV_A1", "PCI\\VEN_1002&DEV_73FF&SUBSYS_E4481DA2&REV_C7", "PCI\\VEN_10DE&DEV_1F82&SUBSYS_12345678&REV_A1" })
                Console.WriteLine("maker [" + Collector.GpuMaker(mk) + "] " + mk);
        }
    }
}
