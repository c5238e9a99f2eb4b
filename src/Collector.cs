/*
 * Gathers a hardware and OS summary of the local Windows machine through WMI queries and registry
 * reads, and fills a Spec with display-ready strings and counts. Collect drives the whole run. It
 * calls Q for each WMI class and reads properties through V, S and U, so a missing instance or
 * property becomes null, empty or zero instead of an exception. Raw values then pass through Clean
 * and the vendor, size and speed helpers, which are pure string and number functions built on the
 * static Junk, GpuVendors and RamCodes tables. WMI and registry failures are caught and swallowed,
 * so a section that cannot be read stays empty in the Spec instead of stopping the run.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace ObvoTec
{
    // 실제 하드웨어/OS 수집 (구조화 데이터 반환)
    internal static class Collector
    {
        /// <summary>
        /// Runs one WQL query in namespace ns and copies the results into a list, so callers can
        /// index and count them after the searcher and collection are disposed. Any exception is
        /// swallowed, including one thrown partway through enumeration. The caller then gets an
        /// empty list or the items added before the failure, and sees fewer results rather than an
        /// error.
        /// </summary>
        static List<ManagementBaseObject> Q(string ns, string wql)
        {
            List<ManagementBaseObject> list = new List<ManagementBaseObject>();
            try
            {
                using (ManagementObjectSearcher s = new ManagementObjectSearcher(ns, wql))
                using (ManagementObjectCollection results = s.Get())
                {
                    foreach (ManagementBaseObject item in results)
                        list.Add(item);
                }
            }
            catch { }
            return list;
        }

        // 개별 속성 접근도 WMI 인스턴스가 실시간 조회 중에 제거되면 예외를 던질 수 있음
        static object V(ManagementBaseObject o, string p)
        {
            // A null instance, as First returns for an empty list, yields null, so chained S and U
            // calls on a missing WMI object read as empty or zero.
            try { return o == null ? null : o[p]; }
            catch { return null; }
        }
        /// <summary>
        /// A missing property reads as an empty string; a present value is converted with ToString
        /// and trimmed.
        /// </summary>
        static string S(ManagementBaseObject o, string p)
        { object v = V(o, p); return v == null ? String.Empty : v.ToString().Trim(); }
        /// <summary>
        /// A missing property and a value Convert.ToUInt64 rejects, such as a negative number or a
        /// non-numeric string, both give 0, so callers cannot tell an absent value from a real
        /// zero.
        /// </summary>
        static ulong U(ManagementBaseObject o, string p)
        { try { object v = V(o, p); return v == null ? 0 : Convert.ToUInt64(v); } catch { return 0; } }
        /// <summary>
        /// Returns null for an empty list, and V turns that into null property reads.
        /// </summary>
        static ManagementBaseObject First(List<ManagementBaseObject> l)
        { return l.Count > 0 ? l[0] : null; }

        /// <summary>
        /// Normalizes a WMI string for display. It strips registered and trademark marks in both
        /// bracket and symbol forms, collapses runs of spaces, trims, and blanks placeholder text
        /// listed in Junk. For example "Intel(R) Core(TM) i7" becomes "Intel Core i7", and "To Be
        /// Filled By O.E.M." becomes empty. Null input returns empty, so the result is never null.
        /// </summary>
        static string Clean(string v)
        {
            if (v == null) return String.Empty;
            v = v.Replace("(R)", String.Empty).Replace("(r)", String.Empty)
                 .Replace("(TM)", String.Empty).Replace("(tm)", String.Empty)
                 .Replace("\u00AE", String.Empty).Replace("\u2122", String.Empty);
            while (v.Contains("  ")) v = v.Replace("  ", " ");
            v = v.Trim();
            // The value is lower-cased before comparing because every Junk entry is lower case.
            // Only an exact whole-string match counts, so "Default string 2" survives.
            foreach (string junk in Junk)
                if (v.ToLowerInvariant() == junk) return String.Empty;
            return v;
        }

        /// <summary>
        /// Maps a manufacturer string to a short brand name. When no brand matches, it returns the
        /// cleaned string with trailing company suffixes removed.
        /// </summary>
        public static string Maker(string v)
        {
            v = Clean(v);
            string mk = v.ToLowerInvariant();
            // Rows are scanned top to bottom and the first hit wins, so longer keys sit before
            // their shorter forms: "asustek" before "asus", "hewlett" before "hp", and "tg sambo"
            // before "sambo".
            string[,] known = new string[,]
            {
                {"samsung","Samsung"},{"lg electronics","LG"},{"asustek","ASUS"},{"asus","ASUS"},
                {"dell","Dell"},{"hewlett","HP"},{"hp","HP"},{"lenovo","Lenovo"},{"micro-star","MSI"},
                {"msi","MSI"},{"acer","Acer"},{"apple","Apple"},{"gigabyte","GIGABYTE"},
                {"microsoft","Microsoft"},{"asrock","ASRock"},{"hansung","Hansung"},{"toshiba","Toshiba"},
                {"dynabook","Dynabook"},{"fujitsu","Fujitsu"},{"razer","Razer"},{"huawei","Huawei"},{"xiaomi","Xiaomi"},
                {"intel","Intel"},{"biostar","BIOSTAR"},{"colorful","COLORFUL"},
                {"jooyon","JOOYON"},{"tg sambo","TG\uC0BC\uBCF4"},{"sambo","TG\uC0BC\uBCF4"}
            };
            for (int i = 0; i < known.GetLength(0); i++)
            {
                string key = known[i, 0];
                // A key matches the whole value, or a prefix followed by a space, comma or period.
                // Keys longer than four characters also match as a bare prefix, so "ASUSTeK
                // COMPUTER INC." hits "asustek" and gives "ASUS". A short key such as "hp" does
                // not match "hpe".
                if (mk == key || mk.StartsWith(key + " ") || mk.StartsWith(key + ",") ||
                    mk.StartsWith(key + ".") || (key.Length > 4 && mk.StartsWith(key)))
                    return known[i, 1];
            }
            // Each suffix is checked once, in list order, against the cleaned text with its case
            // kept, so "Foo Co., Ltd." becomes "Foo". An empty input passes every check and
            // returns empty.
            string[] suffixes = {" Co., Ltd.", " Co.,Ltd.", " CO., LTD.", ", Inc.", " Inc.", " INC.",
                                 " Corporation", " Corp.", " Ltd."};
            foreach (string sf in suffixes)
                if (v.EndsWith(sf)) v = v.Substring(0, v.Length - sf.Length).Trim();
            return v;
        }

        /// <summary>
        /// Reads the card vendor from the subsystem field of a PCI device ID. The regex skips the
        /// first four hex digits after SUBSYS_ and captures the next four, which are upper-cased
        /// and looked up in GpuVendors. For "...&amp;SUBSYS_38811462&amp;..." the capture is
        /// "1462", giving "MSI". A null ID, a missing SUBSYS_ field or a code not in the table
        /// gives an empty string.
        /// </summary>
        public static string GpuMaker(string pnp)
        {
            Match m = Regex.Match(pnp ?? String.Empty, @"SUBSYS_[0-9A-F]{4}([0-9A-F]{4})",
                                  RegexOptions.IgnoreCase);
            if (!m.Success) return String.Empty;
            string maker;
            return GpuVendors.TryGetValue(m.Groups[1].Value.ToUpperInvariant(), out maker) ? maker : String.Empty;
        }

        /// <summary>
        /// Decides from the adapter name alone whether a GPU is integrated. Any name without
        /// "intel", "radeon" or "amd" counts as discrete, as does any name that matches none of the
        /// rules below.
        /// </summary>
        public static bool IsIntegrated(string name)
        {
            string n = Clean(name).ToLowerInvariant();
            // Intel names count as integrated unless they match an Arc model like "arc a770" or
            // "arc pro b60", or contain "iris xe max". So "Intel UHD Graphics 630" is integrated
            // and "Intel Arc A770 Graphics" is not.
            if (n.Contains("intel"))   // 내장: 코드명 우선 + arc pro b시리즈(워크스테이션 전용카드)는 독립형
                return !Regex.IsMatch(n, @"arc\s*(pro\s*)?[ab]\d{3}") && !n.Contains("iris xe max");
            // AMD names count as integrated only in these three shapes; a name such as "AMD Radeon
            // RX 7800 XT" falls through to false.
            if (n.Contains("radeon") || n.Contains("amd"))
            {
                if (Regex.IsMatch(n, @"radeon\s*graphics$")) return true;   // APU 통합 GPU
                if (Regex.IsMatch(n, @"radeon\s*\d{3}m\b")) return true;    // 브랜드 통합 (780M/890M)
                if (n.Contains("vega") && !n.Contains("rx vega") && !n.Contains("frontier")) return true; // 라벨 없는 Vega APU
            }
            return false;
        }

        /// <summary>
        /// Formats a byte count in decimal units. Below 1000 GB it rounds to whole gigabytes; at or
        /// above that it shows terabytes with at most one decimal. For example 512110190592 bytes
        /// gives "512GB", 2000398934016 gives "2TB", and 1500000000000 gives "1.5TB". Zero, which U
        /// returns for a missing size, gives an empty string.
        /// </summary>
        public static string Size(ulong bytes)
        {
            if (bytes == 0) return String.Empty;
            double gb = bytes / 1000000000.0;
            // The terabyte switch is tested before rounding, so 999.6 GB prints as "1000GB", not
            // "1TB".
            if (gb >= 1000)
            {
                double tb = Math.Round(bytes / 1000000000000.0, 1);
                return (tb % 1 == 0 ? tb.ToString("0") : tb.ToString("0.0")) + "TB";
            }
            return Math.Round(gb).ToString("0") + "GB";
        }

        /// <summary>
        /// Formats memory in binary units. From 1 GiB up it shows at most one decimal with a "GB"
        /// label; smaller amounts are shown in whole MB. 17179869184 bytes gives "16GB", 9126805504
        /// gives "8.5GB", 536870912 gives "512MB", and zero gives an empty string.
        /// </summary>
        public static string Mem(ulong bytes)
        {
            if (bytes == 0) return String.Empty;
            double gib = bytes / 1073741824.0;
            if (gib >= 1)
            {
                double g = Math.Round(gib, 1);
                return (g % 1 == 0 ? g.ToString("0") : g.ToString("0.0")) + "GB";
            }
            return Math.Round(bytes / 1048576.0).ToString("0") + "MB";
        }

        /// <summary>
        /// Resolves a RAM module vendor in stages: first known names in the Manufacturer text, then
        /// vendor codes, then the part number. Text that is neither a known name nor code-like is
        /// returned cleaned but otherwise unchanged.
        /// </summary>
        public static string RamVendor(string v, string part)
        {
            v = Clean(v);
            string lo = v.ToLowerInvariant();
            if (lo.Contains("samsung")) return "Samsung";
            if (lo.Contains("hynix")) return "SK hynix";
            if (lo.Contains("micron")) return "Micron";
            if (lo.Contains("kingston")) return "Kingston";
            if (lo.Contains("crucial")) return "Crucial";
            if (lo.Contains("g skill") || lo.Contains("g.skill") || lo.Contains("g-skill") ||
                lo.Contains("gskill")) return "G.Skill";

            // Keeps only letters and digits, so codes written as "80 CE" or "80-CE" compare as
            // "80CE". The code path runs when nothing is left, when the rest is pure hex, or when
            // the text is a placeholder. Clean has already turned a bare "undefined" into empty.
            string u = Regex.Replace(v.ToUpperInvariant(), "[^0-9A-Z]", String.Empty);
            if (u == String.Empty || Regex.IsMatch(u, "^[0-9A-F]+$") ||
                lo.StartsWith("manufacturer") || lo == "undefined")
            {
                // The first pass looks for a code at the start of the value. The second pass looks
                // for a code anywhere inside, but only for values of eight or more characters, so
                // "0000000080AD" matches "80AD" on that pass.
                for (int i = 0; i < RamCodes.GetLength(0); i++)
                    if (u.StartsWith(RamCodes[i, 0])) return RamCodes[i, 1];
                for (int i = 0; i < RamCodes.GetLength(0); i++)
                    if (u.Length >= 8 && u.Contains(RamCodes[i, 0])) return RamCodes[i, 1];
                // Short zero-padded values fall to this pass. For example "00CE" has no table
                // prefix and is under eight characters, but it trims to "CE" and gives "Samsung".
                string t = u.TrimStart('0');   // 0+제조사코드 / 제조사코드+0 혼합 패턴
                if (t.StartsWith("CE")) return "Samsung";
                if (t.StartsWith("AD")) return "SK hynix";
                if (t.StartsWith("2C")) return "Micron";
                return RamVendorFromPart(part); // 코드에 없는 벤더는 파트넘버 대기업 패턴으로 보완
            }
            return v;
        }
        /// <summary>
        /// Guesses a vendor from part-number prefixes, checked in order with the first match
        /// winning. "M471A1K43DB1-CWE" gives "Samsung" and "F4-3200C16-8GVKB" gives "G.Skill"; null
        /// or unmatched input gives empty.
        /// </summary>
        static string RamVendorFromPart(string part)
        {
            string p = (part ?? String.Empty).ToUpperInvariant();
            if (Regex.IsMatch(p, "^M[34]\\d{2}[A-Z]") || p.StartsWith("K4")) return "Samsung";
            if (Regex.IsMatch(p, "^(HMA|HMT|HMC|HMAA|HMAG|H5|H9)")) return "SK hynix";
            if (Regex.IsMatch(p, "^(MTA|MT\\d)")) return "Micron";
            if (Regex.IsMatch(p, "^(CT\\d|BL\\d|BLS)")) return "Crucial";
            if (Regex.IsMatch(p, "^(KHX|KVR|KF\\d|KCP|9905|ACR)")) return "Kingston";
            if (Regex.IsMatch(p, "^F[345]-")) return "G.Skill";
            if (Regex.IsMatch(p, "^CM[KWHTSD]")) return "Corsair";
            if (Regex.IsMatch(p, "^(TED|TLZ|TF\\d|TPD|TTZ)")) return "TeamGroup";
            if (Regex.IsMatch(p, "^(AD[45]|AX[45]|AO1)")) return "ADATA";
            return String.Empty; // 알 수 없는 브랜드는 라벨에 붙이지 않음(판단 불가 > 잘못 단정)
        }

        // 파트넘버의 정격 속도(MHz). 해석 불가 파트넘버는 0 = 판단 불가
        public static ulong RatedSpeed(string part)
        {
            // Spaces are removed and the text is upper-cased, so "kf432c16bb" and "KF 432C16BB"
            // parse the same. Only the first branch whose pattern matches is used, and the
            // vendor-code branches below may still leave 0.
            string p = (part ?? String.Empty).ToUpperInvariant().Replace(" ", String.Empty);
            Match m;
            ulong mt = 0;
            // "F5-6000J3038F16GX2" reads 6000 directly, and "CMK16GX4M2B3200C16" captures 3200
            // after "X4M2B". "KF432C16BB" captures 32, which is multiplied to 3200, and
            // "BL16G32C16U4R" captures 32 after the second G. In the MT branch the digits around a
            // "-nGn" group are joined, so "-2G6" gives 2600.
            if ((m = Regex.Match(p, "^F[345]-(\\d{4})")).Success) mt = UInt64.Parse(m.Groups[1].Value);        // G.Skill는 ...-8000C38 형태도 정격
            else if ((m = Regex.Match(p, "^CM[A-Z0-9]*?X[45]M\\d[A-Z](\\d{4})")).Success) mt = UInt64.Parse(m.Groups[1].Value); // Corsair Vengeance: DDR4/DDR5 공통
            else if ((m = Regex.Match(p, "^(?:KF|HX)\\d(\\d{2})C")).Success) mt = UInt64.Parse(m.Groups[1].Value) * 100;   // KF432C16BB/...-3600
            else if ((m = Regex.Match(p, "^KHX(\\d{4})C")).Success) mt = UInt64.Parse(m.Groups[1].Value);                  // KHX3600C17D4/...
            else if ((m = Regex.Match(p, "^KVR(\\d{2})[NSUE]")).Success) mt = UInt64.Parse(m.Groups[1].Value) * 100;       // KVR32N22...
            else if ((m = Regex.Match(p, "^BLS?\\d*[GK]?\\d*G(\\d{2})C")).Success) mt = UInt64.Parse(m.Groups[1].Value) * 100; // BLS8G4D32 / BL16G32C16U4R
            else if ((m = Regex.Match(p, "-(\\d)G(\\d)")).Success && p.StartsWith("MT")) mt = UInt64.Parse(m.Groups[1].Value + m.Groups[2].Value) * 100; // MT40A2G4WE-083E:B
            else if (Regex.IsMatch(p, "^M[34]\\d{2}A"))  // Samsung DDR4(M471A)/DDR5(M425R0/M324R)
            {
                // Codes are checked in rising speed, so if a part number holds several, the first
                // match (the lowest speed) wins.
                if (p.Contains("-CPB")) mt = 2133;
                else if (p.Contains("-CRC")) mt = 2400;
                else if (p.Contains("-CTD")) mt = 2666;
                else if (p.Contains("-CVF")) mt = 2933;
                else if (p.Contains("-CWE") || p.Contains("-CWF")) mt = 3200;
            }
            else if (Regex.IsMatch(p, "^HMA"))  // SK hynix DDR4
            {
                // Only the final suffix of an HMA part is read, so "HMA81GU6CJR8N-VK" gives 2666;
                // any other ending leaves 0.
                if (p.EndsWith("-TF")) mt = 2133;
                else if (p.EndsWith("-UH")) mt = 2400;
                else if (p.EndsWith("-VK")) mt = 2666;
                else if (p.EndsWith("-WM")) mt = 2933;
                else if (p.EndsWith("-XN")) mt = 3200;
            }
            // 1300/1800/2100/2600/2900 계열은 각각 1333/1866/2133/2666/2933으로 보정
            if (mt == 1300) mt = 1333;
            else if (mt == 1800) mt = 1866;
            else if (mt == 2100) mt = 2133;
            else if (mt == 2600) mt = 2666;
            else if (mt == 2900) mt = 2933;
            // Speeds built from two digits times 100 land on round hundreds, so the lines above
            // map them to the real grades; "KVR26N19S8/8" gives 2600, then 2666. Anything outside
            // 1066 to 9600, including an unmatched part that left 0, is reported as 0.
            return mt >= 1066 && mt <= 9600 ? mt : 0;  // 범위 밖은 판단 불가
        }

        /// <summary>
        /// Drops a leading "NVMe " word, then adds a guessed brand to a disk model that does not
        /// already start with one. A name starting with a listed brand comes back unchanged.
        /// "MZVL2512HCJQ-00B00" becomes "Samsung MZVL2512HCJQ-00B00" and "ST2000DM008-2FR102"
        /// becomes "Seagate ST2000DM008-2FR102". Callers pass Clean output, which is never null.
        /// </summary>
        public static string DiskName(string name)
        {
            name = Regex.Replace(name, @"^NVMe\s+", String.Empty, RegexOptions.IgnoreCase);
            string u = name.ToUpperInvariant();
            // "WD " and "HP " carry a trailing space, so a model code that merely starts with
            // those letters is not treated as already branded.
            string[] brands = {"SAMSUNG","WDC","WD ","WESTERN","SEAGATE","TOSHIBA","KINGSTON","CRUCIAL",
                "SK HYNIX","MICRON","INTEL","ADATA","SANDISK","HGST","HITACHI","KIOXIA","LEXAR",
                "TRANSCEND","CORSAIR","SABRENT","PATRIOT","NETAC","HIKVISION","TEAM","T-FORCE",
                "SILICON POWER","LITEON","LITE-ON","PNY","GIGABYTE","MSI","APACER","PLEXTOR",
                "ESSENCORE","KLEVV","HP ","LENOVO","DELL"};
            foreach (string b in brands)
                if (u.StartsWith(b)) return name;
            string guess = String.Empty;
            // Model-code prefixes are tried in order and only the first match is used; if none
            // matches, the name is returned without a brand.
            if (u.StartsWith("MZ")) guess = "Samsung";
            else if (Regex.IsMatch(u, "^CT\\d")) guess = "Crucial";
            else if (Regex.IsMatch(u, "^ST\\d")) guess = "Seagate";
            else if (Regex.IsMatch(u, "^(HF[SM]|SH[GP][PS]\\d|SHGP|SHPP|PC[67]\\d1|BC[57]\\d1)")) guess = "SK hynix";
            else if (u.StartsWith("MTFD")) guess = "Micron";
            else if (u.StartsWith("KXG") || u.StartsWith("KBG")) guess = "KIOXIA";
            else if (u.StartsWith("SA400") || u.StartsWith("SNV") || u.StartsWith("SKC") || u.StartsWith("SEDC")) guess = "Kingston";
            else if (u.StartsWith("DT01") || u.StartsWith("HDWD") || u.StartsWith("MQ0") || u.StartsWith("THNSN")) guess = "Toshiba";
            else if (u.StartsWith("SDSSD")) guess = "SanDisk";
            else if (u.StartsWith("SPCC")) guess = "Silicon Power";
            else if (u.StartsWith("HTS") || u.StartsWith("HDS") || u.StartsWith("HUS")) guess = "HGST";
            // 모르는 조각/영문생략형(M450, Skhynix, NVMe...)은 브랜드로 단정하지 않는다 — (판단 불가) 규칙의 디스크판
            return guess == String.Empty ? name : guess + " " + name;
        }

        /// <summary>
        /// Maps a module's memory type to a label. SMBIOSMemoryType is preferred, and the older
        /// MemoryType property is consulted only for the three codes listed. Anything else gives an
        /// empty string, which Collect counts as a non-LP module when deciding RamOnboard.
        /// </summary>
        static string RamType(ManagementBaseObject m)
        {
            ulong smb = U(m, "SMBIOSMemoryType");
            // SMBIOS memory type codes this switch does not list fall through to the older
            // MemoryType property.
            switch (smb)
            {
                case 20: return "DDR"; case 21: return "DDR2"; case 24: return "DDR3"; case 26: return "DDR4";
                case 27: return "LPDDR"; case 28: return "LPDDR2"; case 29: return "LPDDR3"; case 30: return "LPDDR4";
                case 34: return "DDR5"; case 35: return "LPDDR5";
            }
            ulong mt = U(m, "MemoryType");
            if (mt == 20) return "DDR";
            if (mt == 21) return "DDR2";
            if (mt == 24) return "DDR3";
            return String.Empty;
        }

        // win32_VideoController.AdapterRAM은 UINT32라 4GB 이상은 절삭됨 → 레지스트리 드라이버의 정확한 값으로 보정
        static Dictionary<string, ulong> GpuMemoryFromRegistry()
        {
            // Maps each driver description, meaning the adapter name, to its memory size. Keys
            // compare case-insensitively so Collect can look them up with the WMI Name.
            Dictionary<string, ulong> mem = new Dictionary<string, ulong>(StringComparer.OrdinalIgnoreCase);
            try
            {
                // Each subkey of this device class key is one adapter instance; a missing class
                // key returns the empty map.
                using (RegistryKey k = Registry.LocalMachine.OpenSubKey(
                    @"SYSTEM\CurrentControlSet\Control\Class\{4d36e968-e325-11ce-bfc1-08002be10318}"))
                {
                    if (k == null) return mem;
                    foreach (string sub in k.GetSubKeyNames())
                    {
                        try
                        {
                            using (RegistryKey sk = k.OpenSubKey(sub))
                            {
                                if (sk == null) continue;
                                // A subkey without a DriverDesc has no adapter name to match on,
                                // so it is skipped.
                                string desc = Convert.ToString(sk.GetValue("DriverDesc") ?? String.Empty);
                                if (desc == String.Empty) continue;
                                ulong v = 0;
                                object o = sk.GetValue("HardwareInformation.qwMemorySize");
                                // The 64-bit size arrives as a long when stored as a QWORD, or as
                                // raw binary read from its first eight bytes. The 32-bit
                                // MemorySize is tried only when that gave 0.
                                if (o is long) v = (ulong)(long)o;
                                else if (o is byte[]) { byte[] b = (byte[])o; if (b.Length >= 8) v = BitConverter.ToUInt64(b, 0); }
                                if (v == 0)
                                {
                                    object o2 = sk.GetValue("HardwareInformation.MemorySize");
                                    if (o2 is int) v = (uint)(int)o2;
                                    else if (o2 is byte[]) { byte[] b = (byte[])o2; if (b.Length >= 4) v = BitConverter.ToUInt32(b, 0); }
                                }
                                ulong cur;
                                // When several instances share a description, the largest size is
                                // kept. A first entry of 0 is still stored; Collect treats it as
                                // no value and falls back to AdapterRAM.
                                if (!mem.TryGetValue(desc, out cur) || v > cur) mem[desc] = v;
                            }
                        }
                        catch { }
                    }
                }
            }
            catch { }
            return mem;
        }

        /// <summary>
        /// Fills a new Spec section by section: machine kind, board and model, CPU, RAM, GPUs,
        /// disks, then OS. The laptop flag is decided first because the model label, the
        /// model-equals-board check and the GPU maker lookup depend on it.
        /// </summary>
        public static Spec Collect()
        {
            Spec s = new Spec();

            // 본체
            ManagementBaseObject cs = First(Q("root\\cimv2", "SELECT * FROM Win32_ComputerSystem"));
            // Laptop detection is an OR of three signals: PCSystemType 2, any chassis code from
            // the listed set, or any battery instance. Once set, the flag is never cleared.
            bool laptop = (U(cs, "PCSystemType") == 2);
            foreach (ManagementBaseObject en in Q("root\\cimv2", "SELECT ChassisTypes FROM Win32_SystemEnclosure"))
            {
                ushort[] ct = V(en, "ChassisTypes") as ushort[];
                if (ct == null) continue;
                foreach (ushort c in ct)
                    if (c == 8 || c == 9 || c == 10 || c == 14 || c == 30 || c == 31 || c == 32) laptop = true;
            }
            if (Q("root\\cimv2", "SELECT DeviceID FROM Win32_Battery").Count > 0) laptop = true;
            // Kind is "노트북" (laptop) or "데스크톱" (desktop).
            s.Kind = laptop ? "노트북" : "데스크톱";

            ManagementBaseObject bb = First(Q("root\\cimv2", "SELECT * FROM Win32_BaseBoard"));
            string bm = Maker(S(bb, "Manufacturer"));
            string bp = Clean(S(bb, "Product"));
            string bv = Clean(S(bb, "Version"));
            s.Board = (bm + " " + bp).Trim();
            // The board version is appended only when it looks like a model variant. It must be
            // non-empty, not already in the product name, at most 12 characters, and not start
            // with "Rev", "1." or "x.". So a board whose version is "Rev X.0x" gets no suffix.
            if (bv != String.Empty && bp != String.Empty && !bp.Contains(bv) && bv.Length <= 12
                && !bv.StartsWith("Rev", StringComparison.OrdinalIgnoreCase) && !bv.StartsWith("1.") && !bv.StartsWith("x."))
                s.Board += " (" + bv + ")";

            string pcMaker = Maker(S(cs, "Manufacturer"));
            string pcModel = Clean(S(cs, "Model"));
            ManagementBaseObject product = First(Q("root\\cimv2", "SELECT * FROM Win32_ComputerSystemProduct"));
            string productVersion = Clean(S(product, "Version"));
            // For Lenovo, when Version differs from Model, Version becomes the model name and the
            // Model code goes in parentheses, as in "... (82J0)".
            if (pcMaker == "Lenovo" && productVersion != String.Empty && !productVersion.Equals(pcModel, StringComparison.OrdinalIgnoreCase))
                pcModel = productVersion + " (" + pcModel + ")";  // 레노버는 Model이 "82J0" 같은 제품코드, 모델명은 Version에 있음
            // A desktop whose model only repeats the board product is treated as having no model
            // name. A laptop is treated that way only when its model is empty.
            bool notName = (pcModel == String.Empty || (!laptop && bp != String.Empty
                && pcModel.Equals(bp, StringComparison.OrdinalIgnoreCase)));
            // The fallbacks are "모델명 없음" (no model name) for laptops and "조립 PC (제조사 모델명 없음)"
            // (assembled PC, no maker model name) for desktops. Otherwise the maker is prefixed
            // unless the model already starts with it, ignoring case, so "XPS 13" from Dell
            // becomes "Dell XPS 13".
            if (notName)
                s.Model = laptop ? "모델명 없음" : "조립 PC (제조사 모델명 없음)";
            else
                s.Model = (pcMaker != String.Empty && !pcModel.ToLowerInvariant().StartsWith(pcMaker.ToLowerInvariant()) ? pcMaker + " " : String.Empty) + pcModel;

            // CPU
            List<ManagementBaseObject> cpus = Q("root\\cimv2", "SELECT * FROM Win32_Processor");
            // The name comes from the first processor only, while cores and threads are summed
            // over all of them, so a two-socket machine shows one name with the combined counts.
            if (cpus.Count > 0)
            {
                // The three regex passes run in this order. For example, "AMD Ryzen 9 7950X
                // 16-Core Processor" loses its tail in the second pass, and the third finds
                // nothing left to strip.
                s.CpuName = Clean(S(cpus[0], "Name"));
                s.CpuName = Regex.Replace(s.CpuName, @"\s+CPU(?=\s*@)", String.Empty);   // "Intel(R) Xeon(R) CPU E5-2680 v3 @2.5GHz" → "Intel Xeon CPU"가 잔존
                s.CpuName = Regex.Replace(s.CpuName, @"\s+\d+-Core\s+Processor\s*$", String.Empty, RegexOptions.IgnoreCase); // "... 14-Core Processor" → 꼬리 중복
                s.CpuName = Regex.Replace(s.CpuName, @"\s+(Processor|CPU)\s*$", String.Empty, RegexOptions.IgnoreCase).Trim(); // "Intel Core 5 120U Processor" → 꼬리 접미 제거
                foreach (ManagementBaseObject c in cpus)
                {
                    s.Cores += U(c, "NumberOfCores");
                    s.Threads += U(c, "NumberOfLogicalProcessors");
                }
                s.CpuCount = cpus.Count;
            }

            // RAM
            bool onboard = true;
            // RamOnboard ends true only when at least one module exists and every module's type
            // starts with "LP"; an empty type counts as not LP.
            List<ManagementBaseObject> rams = Q("root\\cimv2", "SELECT * FROM Win32_PhysicalMemory");
            List<RamItem> rawRam = new List<RamItem>();
            foreach (ManagementBaseObject m in rams)
            {
                RamItem ri = new RamItem();
                // RamTotal sums the per-module capacities, and a module with an unreadable
                // capacity adds 0.
                ri.Bytes = U(m, "Capacity");
                s.RamTotal += ri.Bytes;
                ri.Type = RamType(m);
                if (!ri.Type.StartsWith("LP")) onboard = false;
                ri.Speed = U(m, "Speed");
                // ConfiguredClockSpeed is used only when Speed is missing or zero.
                if (ri.Speed == 0) ri.Speed = U(m, "ConfiguredClockSpeed");
                ri.Part = Clean(S(m, "PartNumber"));
                if (ri.Part.Trim('0') == String.Empty) ri.Part = String.Empty; // "00000000" 같은 무효값은 모듈정보 없음 처리
                // The raw Manufacturer is passed because RamVendor cleans it itself. Rated stays 0
                // when the part number is empty or not recognized.
                ri.Vendor = RamVendor(S(m, "Manufacturer"), ri.Part);
                ri.Rated = RatedSpeed(ri.Part);
                rawRam.Add(ri);
            }
            s.RamCount = rams.Count;
            s.RamOnboard = (rams.Count > 0 && onboard);
            if (rawRam.Count > 4)   // 많을 때만 개수 표기로 접어 다열 출력(4개 이하는 기존처럼 한 줄에 모두 표시)
                foreach (RamItem ri in rawRam)
                {
                    // A module folds into the first kept entry with equal Head() and Who()
                    // results, and that entry's Count is raised. Kept entries stay in order of
                    // first appearance.
                    RamItem same = s.Ram.Find(delegate(RamItem x) { return x.Head() == ri.Head() && x.Who() == ri.Who(); });
                    if (same != null) same.Count++; else s.Ram.Add(ri);
                }
            else
                s.Ram.AddRange(rawRam);
            // MemoryDevices is summed over every memory array, so a board that reports several
            // arrays shows the total slot count.
            foreach (ManagementBaseObject ma in Q("root\\cimv2", "SELECT MemoryDevices FROM Win32_PhysicalMemoryArray"))
                s.RamSlots += U(ma, "MemoryDevices");
            // RamApprox is set only when no module was listed, and in that case RamTotal stays 0.
            if (rams.Count == 0)
            {
                // 호스트 조건에 따라 메모리 모듈정보(SMBIOS) 조회가 누락될 수 있음 → OS 인식 용량으로 대체
                s.RamApprox = U(cs, "TotalPhysicalMemory");
            }

            // GPU
            Dictionary<string, ulong> gmem = GpuMemoryFromRegistry();
            // Duplicates are detected on the cleaned name, ignoring case, so two identical cards
            // appear as one entry.
            HashSet<string> seenGpu = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (ManagementBaseObject v in Q("root\\cimv2", "SELECT * FROM Win32_VideoController"))
            {
                string rawName = S(v, "Name");
                string n = Clean(rawName);
                if (n == String.Empty || !seenGpu.Add(n)) continue;
                string nl = n.ToLowerInvariant();
                // Software, remote and mirror adapters are skipped by a substring test on the
                // lower-cased name, so any name containing "virtual" is dropped.
                if (nl.Contains("basic display") || nl.Contains("basic render") || nl.Contains("remote display")
                    || nl.Contains("virtual") || nl.Contains("parsec") || nl.Contains("mirror")
                    || nl.Contains("indirect") || nl.Contains("displaylink") || nl.Contains("spacedesk")) continue;
                GpuItem gi = new GpuItem();
                gi.Name = n; gi.Integrated = IsIntegrated(n);
                // Integrated GPUs get no memory size or maker; both stay at their defaults.
                if (!gi.Integrated)
                {
                    ulong vram;
                    // The registry lookup uses the raw WMI name against DriverDesc. When that
                    // entry is missing or 0, the 32-bit AdapterRAM value is used instead.
                    if (!gmem.TryGetValue(rawName, out vram) || vram == 0) vram = U(v, "AdapterRAM");
                    gi.Mem = vram;
                    // The card maker is read from the device ID only on desktops.
                    if (!laptop) gi.Maker = GpuMaker(S(v, "PNPDeviceID"));
                }
                s.Gpus.Add(gi);
            }
            // Discrete adapters come first, and within each group larger memory comes first.
            // List.Sort is not stable, so equal entries may swap places.
            s.Gpus.Sort(delegate(GpuItem a, GpuItem b) {
                if (a.Integrated != b.Integrated) return a.Integrated ? 1 : -1;
                return b.Mem.CompareTo(a.Mem);
            });

            // 디스크 (항상 물리 장착 순서 Disk 0 → 1 → ...)
            List<KeyValuePair<int, DiskItem>> disks = new List<KeyValuePair<int, DiskItem>>();
            // Disks are collected with their DeviceId so they can be listed in disk-number order
            // after the loop.
            foreach (ManagementBaseObject d in Q("root\\Microsoft\\Windows\\Storage", "SELECT * FROM MSFT_PhysicalDisk"))
            {
                // U reads 0 for a missing value, so a disk without a size is dropped by the check
                // below.
                ulong media = U(d, "MediaType"), bus = U(d, "BusType"), sz = U(d, "Size");
                if (bus == 7 || bus == 12 || bus == 13 || sz == 0) continue; // USB/SD/MMC/0용량 제외
                string fname = Clean(S(d, "FriendlyName"));
                if (fname == String.Empty) fname = Clean(S(d, "Model"));
                // Kind is resolved in layers. Bus 17 gives "NVMe SSD"; otherwise media type 4 or 3
                // gives SSD or HDD. An unknown or plain SSD kind becomes NVMe when the name says
                // so. A name containing RAID overrides everything with "RAID 볼륨" (RAID volume).
                // Finally, an unknown kind becomes SSD only when the name says so.
                string kind = (bus == 17 ? "NVMe SSD" : media == 4 ? "SSD" : media == 3 ? "HDD" : String.Empty);
                if (kind == String.Empty || kind == "SSD")
                    if (fname.ToUpperInvariant().Contains("NVME")) kind = "NVMe SSD";
                if (fname.ToUpperInvariant().Contains("RAID")) kind = "RAID 볼륨";
                if (kind == String.Empty && fname.ToUpperInvariant().Contains("SSD")) kind = "SSD"; // 가상/브리지 환경 대비
                int did;
                // A DeviceId that does not parse gets 99, which sorts after any real disk number
                // below 99.
                if (!Int32.TryParse(S(d, "DeviceId"), out did)) did = 99;
                DiskItem item = new DiskItem();
                item.Kind = kind; item.Size = Size(sz); item.Name = DiskName(fname);
                disks.Add(new KeyValuePair<int, DiskItem>(did, item));
            }
            // Win32_DiskDrive is used only when the first query produced no disks. That includes
            // the case where the storage namespace could not be queried, since Q then returns an
            // empty list.
            if (disks.Count == 0)
            {
                foreach (ManagementBaseObject d in Q("root\\cimv2", "SELECT * FROM Win32_DiskDrive"))
                {
                    string model = Clean(S(d, "Model"));
                    string mt = S(d, "MediaType").ToLowerInvariant();
                    // USB and removable drives are skipped. This path labels disks only as NVMe or
                    // SSD by model name and leaves every other disk with an empty kind.
                    if (S(d, "InterfaceType").ToUpperInvariant() == "USB" || mt.Contains("removable")) continue;
                    string kind = model.ToUpperInvariant().Contains("NVME") ? "NVMe SSD" :
                        model.ToUpperInvariant().Contains("SSD") ? "SSD" : String.Empty;
                    DiskItem item = new DiskItem();
                    item.Kind = kind; item.Size = Size(U(d, "Size")); item.Name = DiskName(model);
                    disks.Add(new KeyValuePair<int, DiskItem>((int)U(d, "Index"), item));
                }
            }
            // Ascending disk number puts Disk 0 first.
            disks.Sort(delegate(KeyValuePair<int, DiskItem> a, KeyValuePair<int, DiskItem> b) {
                return a.Key.CompareTo(b.Key);
            });
            foreach (KeyValuePair<int, DiskItem> k in disks) s.Disks.Add(k.Value);

            // OS
            ManagementBaseObject os = First(Q("root\\cimv2", "SELECT * FROM Win32_OperatingSystem"));
            // The result is the caption, then the release label, then the architecture in
            // parentheses, for example "Windows 11 Pro <DisplayVersion> (64-bit)". Each missing
            // part is left out along with its separator.
            string caption = Clean(S(os, "Caption")).Replace("Microsoft ", String.Empty);
            string ver = String.Empty;
            try
            {
                // DisplayVersion is preferred, and ReleaseId is read only when DisplayVersion is
                // absent.
                using (RegistryKey k = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                {
                    if (k != null)
                        ver = Convert.ToString(k.GetValue("DisplayVersion") ?? k.GetValue("ReleaseId") ?? String.Empty);
                }
            }
            catch { }
            string arch = S(os, "OSArchitecture");
            s.Os = (caption + (ver != String.Empty ? " " + ver : String.Empty) + (arch != String.Empty ? " (" + arch + ")" : String.Empty)).Trim();

            return s;
        }

        /// <summary>
        /// Lower-case placeholder strings; Clean blanks any value equal to one of them.
        /// </summary>
        static readonly string[] Junk = {"to be filled by o.e.m.","system product name","system manufacturer",
            "default string","o.e.m.","oem","not applicable","none","undefined","not specified",
            "base board product name","type1productconfigid","unknown","x.x"};
        /// <summary>
        /// Keys are four upper-case hex digits, matching the GpuMaker capture, which is upper-cased
        /// before lookup.
        /// </summary>
        static readonly Dictionary<string, string> GpuVendors = new Dictionary<string, string>()
        {
            {"1043","ASUS"},{"1462","MSI"},{"1458","GIGABYTE"},{"19DA","ZOTAC"},{"1B4C","GALAX"},
            {"1569","Palit"},{"10B0","Gainward"},{"3842","EVGA"},{"196E","PNY"},{"1682","XFX"},
            {"1DA2","SAPPHIRE"},{"174B","PC Partner"},{"148C","PowerColor"},{"1849","ASRock"},
            {"7377","COLORFUL"},{"107D","Leadtek"},{"1787","HIS"},{"1545","VisionTek"},{"1ACC","Point of View"},
            {"1565","BIOSTAR"},
            {"10DE","NVIDIA"},{"1002","AMD"},{"8086","Intel"},
            {"1028","Dell"},{"103C","HP"},{"17AA","Lenovo"},{"1025","Acer"},{"144D","Samsung"},{"1854","LG"}
        };
        /// <summary>
        /// RamVendor scans this table top to bottom, first by prefix and then by substring; each
        /// vendor appears in the two forms listed.
        /// </summary>
        static readonly string[,] RamCodes = {
            {"80CE","Samsung"},{"CE00","Samsung"},{"80AD","SK hynix"},{"AD00","SK hynix"},
            {"802C","Micron"},{"2C00","Micron"},{"0198","Kingston"},{"9801","Kingston"},
            {"859B","Crucial"},{"9B85","Crucial"},{"04CB","ADATA"},{"CB04","ADATA"},
            {"04CD","G.Skill"},{"CD04","G.Skill"},{"029E","Corsair"},{"9E02","Corsair"},
            {"04EF","TeamGroup"},{"EF04","TeamGroup"}
        };
    }
}
