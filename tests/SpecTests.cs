/*
 * Checks Spec's text rendering and Collector's naming and parsing helpers directly, without WMI
 * data. The expected strings show the section order, the blank lines between sections, the
 * numbering, and the fallbacks for missing values.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace ObvoTec.Tests
{
    public class SpecTests
    {
        [Fact]
        public void SampleTextFollowsTheRules()
        {
            // Each of the two modules gets its own numbered line, and a running speed below the
            // rated one is noted in parentheses.
            Assert.Equal(String.Join(Environment.NewLine, "[푸른별컴퓨터 사양 확인]", "",
                "■ 모델", "조립 PC (제조사 모델명 없음)", "",
                "■ CPU", "12th Gen Intel Core i5-12400F (6코어 12스레드)", "",
                "■ 메인보드", "MSI PRO B660M-A DDR4 (MS-7D59)", "",
                "■ 램", "총 16GB · 2개 장착 (슬롯 4개 중 2개 사용)",
                "① 8GB DDR4 3200MHz (현재 2133MHz로 동작) · G.Skill F4-3200C16-8GTZR",
                "② 8GB DDR4 3200MHz (현재 2133MHz로 동작) · G.Skill F4-3200C16-8GTZR", "",
                "■ 그래픽카드", "MSI GeForce RTX 3060 · 12GB", "",
                "■ 저장장치", "① NVMe SSD 2TB · SK hynix SHPP41-2000GM", "② HDD 1TB · Seagate ST1000DM010-2EP102", "",
                "■ 윈도우", "Windows 11 Pro 23H2 (64비트)"), Spec.Sample().ToText());
        }

        [Fact]
        public void PartsWithMissingOrUnusualValues()
        {
            // With only CpuCount set, the count stands alone; with cores and threads set, it
            // follows them after a dot.
            Assert.Equal("CPU 2개", new Spec { CpuCount = 2 }.CpuText());
            Assert.Equal("8코어 16스레드 · CPU 2개", new Spec { Cores = 8, Threads = 16, CpuCount = 2 }.CpuText());
            // No slot count is set, so the summary omits slot use. Speed equals Rated, so there is
            // no running-speed note.
            Spec noSlots = new Spec { RamTotal = 8589934592, RamCount = 1, Ram = new List<RamItem> { new RamItem { Bytes = 8589934592, Type = "DDR4", Speed = 2400, Rated = 2400 } } };
            Assert.Equal("총 8GB · 1개 장착", noSlots.RamSummary());
            Assert.Equal("8GB DDR4 2400MHz", Spec.RamLine(noSlots.Ram[0]));
            // Speed is left at 0, so only the rated 3200MHz is shown.
            Assert.Equal("8GB DDR4 3200MHz", Spec.RamLine(new RamItem { Bytes = 8589934592, Type = "DDR4", Rated = 3200 }));
            // A name that already starts with the maker is kept as is; otherwise the maker takes
            // the place of the chip vendor's word.
            Assert.Equal("ASUS ROG Strix RTX 4090", new GpuItem { Maker = "ASUS", Name = "ASUS ROG Strix RTX 4090" }.Display());
            Assert.Equal("Sapphire Radeon RX 7800 XT", new GpuItem { Maker = "Sapphire", Name = "AMD Radeon RX 7800 XT" }.Display());
            Spec many = new Spec();
            for (int i = 0; i < 11; i++) many.Disks.Add(new DiskItem { Name = "D" + i });
            // The circled digits run out after ⑩, so the eleventh disk is numbered (11).
            Assert.Contains(Environment.NewLine + "⑩ D9" + Environment.NewLine + "(11) D10", many.ToText());
        }

        [Fact]
        public void CollectorNamesMakersAndSizes()
        {
            Assert.Equal("ASUS", Collector.Maker("ASUSTeK COMPUTER INC."));
            Assert.Equal("HP", Collector.Maker("HP"));
            // HPE must not be shortened to HP, and a firmware placeholder maker gives empty.
            Assert.Equal("HPE", Collector.Maker("HPE Inc."));
            Assert.Equal("Foo", Collector.Maker("Foo Co., Ltd."));
            Assert.Equal("TG삼보", Collector.Maker("TG Sambo Computer"));
            Assert.Equal("", Collector.Maker("To be filled by O.E.M."));
            Assert.Equal("", Collector.Size(0));
            // Sizes use decimal units: 1500000000000 bytes is 1.5TB. Zero gives empty rather than
            // 0.
            Assert.Equal("1.5TB", Collector.Size(1500000000000));
            Assert.Equal("", Collector.Mem(0));
            Assert.Equal("Ramaxel Technology", Collector.RamVendor("Ramaxel Technology", "M378A1K43CB2-CTD"));
            // A placeholder vendor such as Undefined or 0000 is replaced by the maker read from
            // the part number, or by empty if the prefix is unknown.
            Assert.Equal("Samsung", Collector.RamVendor("Undefined", "M378A1K43CB2-CTD"));
            Assert.Equal("", Collector.RamVendor("0000", "XYZ"));
            Assert.Equal("Toshiba DT01ACA100", Collector.DiskName("DT01ACA100"));
            Assert.Equal("M450 512GB", Collector.DiskName("M450 512GB"));
        }

        [Fact]
        public void CollectorTellsIntegratedGraphicsAndRatedSpeeds()
        {
            foreach (string name in new[] { "Intel(R) UHD Graphics 770", "AMD Radeon(TM) Graphics", "AMD Radeon 780M", "AMD Radeon Vega 8 Graphics" })
                Assert.True(Collector.IsIntegrated(name), name);
            foreach (string name in new[] { "Intel(R) Arc(TM) A770 Graphics", "Intel(R) Iris(R) Xe MAX Graphics", "AMD Radeon RX Vega 56", "NVIDIA GeForce RTX 3060" })
                Assert.False(Collector.IsIntegrated(name), name);
            // The rated speed comes from the part number. An implausible value such as 9999 and an
            // empty string both give 0.
            Dictionary<string, ulong> rated = new Dictionary<string, ulong> {
                { "CMK32GX5M2B6000C36", 6000 }, { "KHX3600C17D4/8GX", 3600 }, { "M471A1K43CB1-CPB", 2133 },
                { "HMA82GU6CJR8N-XN", 3200 }, { "KVR13N9S8/4", 1333 }, { "F4-9999C18-8GTZ", 0 }, { "", 0 } };
            foreach (KeyValuePair<string, ulong> r in rated)
                Assert.Equal(r.Value, Collector.RatedSpeed(r.Key));
        }
    }
}
