/*
 * Models collected hardware details and renders them as a Korean text report. RamItem, GpuItem and
 * DiskItem hold per-device values and build their own text fragments. Spec gathers them with the
 * CPU, board, OS and RAM totals. ToText writes fixed sections in order, turns each list into lines
 * through RamLine, GpuLine and DiskLine, and substitutes the NA message wherever a value is empty.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ObvoTec
{
    internal class RamItem
    {
        public ulong Bytes;
        public ulong Speed;
        public ulong Rated;
        public string Type = "";
        public string Vendor = "";
        public string Part = "";
        public int Count = 1;

        /// <summary>
        /// The rated speed is shown only when it exceeds the current speed by more than 100 MHz.
        /// For example, Speed 2133 with Rated 3200 gives 3200, while Rated 2666 with Speed 2600
        /// gives 2600.
        /// </summary>
        private ulong Shown { get { return Rated > Speed + 100 ? Rated : Speed; } }

        /// <summary>
        /// Trim removes the edge space left when the type is empty. A zero speed is left out.
        /// </summary>
        public string Head() { return (Collector.Mem(Bytes) + (Type != "" ? " " + Type : "") + (Shown > 0 ? " " + Shown + "MHz" : "")).Trim(); }
        /// <summary>
        /// Non-empty only when Shown picks Rated and the current speed is known; the sample modules
        /// give "현재 2133MHz로 동작".
        /// </summary>
        public string Running() { return Rated > Speed + 100 && Speed > 0 ? "현재 " + Speed + "MHz로 동작" : ""; }
        public string Who() { return (Vendor + " " + Part).Trim(); }
    }

    internal class GpuItem
    {
        public ulong Mem;
        public bool Integrated;
        public string Name = "";
        public string Maker = "";

        /// <summary>
        /// Returns Name unchanged when no maker is known or the name already begins with it.
        /// Otherwise it drops one leading chipset vendor and prefixes the maker, so "MSI" with
        /// "NVIDIA GeForce RTX 3060" gives "MSI GeForce RTX 3060".
        /// </summary>
        public string Display()
        {
            if (Maker == "" || Name.StartsWith(Maker + " ", StringComparison.OrdinalIgnoreCase)) return Name;
            string trimmed = Name;
            foreach (string p in new[] { "NVIDIA ", "AMD ", "Intel " })
                if (trimmed.StartsWith(p, StringComparison.OrdinalIgnoreCase)) { trimmed = trimmed.Substring(p.Length); break; }
            return Maker + " " + trimmed;
        }
    }

    internal class DiskItem
    {
        public string Kind = "";
        public string Size = "";
        public string Name = "";

        public string Head() { return (Kind + " " + Size).Trim(); }
    }

    internal class Spec
    {
        public string Kind = "";
        public string Model = "";
        public string CpuName = "";
        public string Board = "";
        public string Os = "";
        public ulong Cores, Threads;
        public int CpuCount = 1;
        public List<RamItem> Ram = new List<RamItem>();
        public ulong RamTotal, RamSlots;
        public ulong RamApprox;
        public int RamCount;
        public bool RamOnboard;
        public List<GpuItem> Gpus = new List<GpuItem>();
        public List<DiskItem> Disks = new List<DiskItem>();

        /// <summary>
        /// Desktop fixture with two identical modules running below their rated speed, an add-in
        /// card with a maker, and two drives.
        /// </summary>
        public static Spec Sample()
        {
            return new Spec
            {
                Kind = "데스크톱", Model = "조립 PC (제조사 모델명 없음)",
                CpuName = "12th Gen Intel Core i5-12400F", Cores = 6, Threads = 12,
                Board = "MSI PRO B660M-A DDR4 (MS-7D59)",
                Ram = new List<RamItem> {
                    new RamItem { Bytes = 8589934592, Type = "DDR4", Speed = 2133, Rated = 3200, Vendor = "G.Skill", Part = "F4-3200C16-8GTZR" },
                    new RamItem { Bytes = 8589934592, Type = "DDR4", Speed = 2133, Rated = 3200, Vendor = "G.Skill", Part = "F4-3200C16-8GTZR" }
                },
                RamCount = 2, RamTotal = 17179869184, RamSlots = 4,
                Gpus = new List<GpuItem> { new GpuItem { Name = "NVIDIA GeForce RTX 3060", Mem = 12884901888, Maker = "MSI" } },
                Disks = new List<DiskItem> {
                    new DiskItem { Kind = "NVMe SSD", Size = "2TB", Name = "SK hynix SHPP41-2000GM" },
                    new DiskItem { Kind = "HDD", Size = "1TB", Name = "Seagate ST1000DM010-2EP102" }
                },
                Os = "Windows 11 Pro 23H2 (64비트)"
            };
        }

        /// <summary>
        /// Laptop fixture with soldered memory as one item of Count 8, an over-long GPU name and an
        /// integrated GPU.
        /// </summary>
        public static Spec Sample2()
        {
            return new Spec
            {
                Kind = "노트북", Model = "Lenovo ThinkPad X1 Carbon Gen 11 (21HMCTO1WW)",
                CpuName = "13th Gen Intel Core i7-1365U", Cores = 10, Threads = 12,
                Board = "Lenovo 21HMCTO1WW (SDK0T76530 WIN)",
                Ram = new List<RamItem> {
                    new RamItem { Bytes = 2147483648, Type = "LPDDR5", Speed = 6400, Vendor = "SK hynix", Part = "H58G56AK6BX069", Count = 8 }
                },
                RamCount = 8, RamTotal = 17179869184, RamOnboard = true,
                Gpus = new List<GpuItem> {
                    new GpuItem { Name = "NVIDIA GeForce RTX 4070 Laptop GPU with a Very Long Name Edition", Mem = 8589934592 },
                    new GpuItem { Name = "Intel Iris Xe Graphics", Integrated = true }
                },
                Disks = new List<DiskItem> { new DiskItem { Kind = "NVMe SSD", Size = "1TB", Name = "SAMSUNG MZVL21T0HCLR-00BL7" } },
                Os = "Windows 11 Pro 23H2 (64비트)"
            };
        }

        public string CpuText()
        {
            // Cores 6 and Threads 12 give "6코어 12스레드"; Cores 0 gives an empty string.
            string c = Cores > 0 ? Cores + "코어" + (Threads > 0 ? " " + Threads + "스레드" : "") : "";
            // Trim strips the separator when the core text is empty, so two CPUs with unknown
            // cores give "CPU 2개".
            if (CpuCount > 1) c = (c + " · CPU " + CpuCount + "개").Trim(' ', '·');
            return c;
        }

        public string RamSummary()
        {
            // With no module list, falls back to the approximate total, or to an empty string so
            // ToText prints the NA message.
            if (Ram.Count == 0) return RamApprox > 0 ? "총 약 " + Collector.Mem(RamApprox) : "";
            if (RamOnboard) return "총 " + Collector.Mem(RamTotal) + " · 기판 일체형(온보드)";
            string s = "총 " + Collector.Mem(RamTotal) + " · " + RamCount + "개 장착";
            // The slot note needs RamSlots of at least RamCount, so a slot count of 0 with modules
            // installed omits it. The sample gives 4 slots with 2 used.
            if (RamSlots >= (ulong)RamCount) s += " (슬롯 " + RamSlots + "개 중 " + RamCount + "개 사용)";
            return s;
        }

        public static string RamLine(RamItem r)
        {
            // " × n" appears only for grouped items, such as Sample2's Count 8.
            return r.Head()
                + (r.Running() != "" ? " (" + r.Running() + ")" : "")
                + (r.Who() != "" ? " · " + r.Who() : "")
                + (r.Count > 1 ? " × " + r.Count : "");
        }

        public static string GpuLine(GpuItem g)
        {
            if (g.Integrated) return g.Name + " (내장 그래픽)";
            return g.Display() + (g.Mem > 0 ? " · " + Collector.Mem(g.Mem) : "");
        }

        public static string DiskLine(DiskItem d)
        {
            // Trimming spaces and dots drops the dangling separator when either the head or the
            // name is empty.
            return (d.Head() + " · " + d.Name).Trim(' ', '·');
        }

        private const string NA = "확인하지 못했어요";

        private static string Or(string v) { return string.IsNullOrEmpty(v) ? NA : v; }

        /// <summary>
        /// Each circled numeral is a single UTF-16 character, so Substring(i, 1) selects index i.
        /// From the eleventh item on, i = 10 gives "(11)".
        /// </summary>
        private static string No(int i) { return i < 10 ? "①②③④⑤⑥⑦⑧⑨⑩".Substring(i, 1) : "(" + (i + 1) + ")"; }

        private static void Sec(StringBuilder b, string title)
        {
            b.AppendLine();
            b.AppendLine("■ " + title);
        }

        /// <summary>
        /// An empty list prints the NA message, and a single item is printed without a number.
        /// </summary>
        private static void Items(StringBuilder b, List<string> items)
        {
            if (items.Count == 0) { b.AppendLine(NA); return; }
            for (int i = 0; i < items.Count; i++)
                b.AppendLine((items.Count > 1 ? No(i) + " " : "") + items[i]);
        }

        public string ToText()
        {
            StringBuilder s = new StringBuilder();
            s.AppendLine("[푸른별컴퓨터 사양 확인]");

            Sec(s, "모델");
            // Kind is appended only for a known model that does not start with "조립 PC", so Sample
            // gets no suffix and Sample2 ends with " (노트북)".
            s.AppendLine(Or(Model) + (Model != "" && Kind != "" && !Model.StartsWith("조립 PC") ? " (" + Kind + ")" : ""));

            string cpuSpec = CpuText();
            Sec(s, "CPU");
            s.AppendLine(Or(CpuName) + (CpuName != "" && cpuSpec != "" ? " (" + cpuSpec + ")" : ""));

            Sec(s, "메인보드");
            s.AppendLine(Or(Board));

            Sec(s, "램");
            s.AppendLine(Or(RamSummary()));
            // An empty module list adds no lines here, because the summary line already carries
            // the NA message.
            for (int i = 0; i < Ram.Count; i++)
                s.AppendLine((Ram.Count > 1 ? No(i) + " " : "") + RamLine(Ram[i]));

            Sec(s, "그래픽카드");
            Items(s, Gpus.ConvertAll(GpuLine));

            Sec(s, "저장장치");
            Items(s, Disks.ConvertAll(DiskLine));

            Sec(s, "윈도우");
            s.AppendLine(Or(Os));
            return s.ToString().TrimEnd();
        }
    }
}
