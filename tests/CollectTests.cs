using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace ObvoTec.Tests
{
    public class CollectTests
    {
        // Collects with the WMI stand-in answering from the given lines.
        private static Spec Collect(params string[] lines)
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, lines, Encoding.UTF8);
            Environment.SetEnvironmentVariable("WMI_DATA", path);
            try { return Collector.Collect(); }
            finally { Environment.SetEnvironmentVariable("WMI_DATA", null); File.Delete(path); }
        }

        [Fact]
        public void LaptopIsCollectedIntoTheWholeText()
        {
            // The module is repeated eight times, giving eight 2GB modules. 8 × 2147483648 bytes
            // gives the expected 16GB total, and the identical modules show as one line with × 8.
            string module = "[Win32_PhysicalMemory]\nCapacity=2147483648\nSMBIOSMemoryType=35\nSpeed=4800\nManufacturer=Samsung\nPartNumber=K3LK2K20BM-BGCP";
            // The USB disk (BusType 7) is expected to be left out. Of the two video controllers,
            // the 4GB one listed second is expected first, and the other is marked as built-in.
            Spec s = Collect(new[] {
                "[Win32_ComputerSystem]", "Manufacturer=ASUSTeK COMPUTER INC.", "Model=ASUS Zenbook 14 UX3402ZA", "PCSystemType=1",
                "[Win32_SystemEnclosure]", "ChassisTypes={10}",
                "[Win32_BaseBoard]", "Manufacturer=ASUSTeK COMPUTER INC.", "Product=UX3402ZA", "Version=1.0",
                "[Win32_Processor]", "Name=12th Gen Intel(R) Core(TM) i7-1260P", "NumberOfCores=12", "NumberOfLogicalProcessors=16",
                "[Win32_VideoController]", "Name=Intel(R) Iris(R) Xe Graphics", "AdapterRAM=1073741824",
                "[Win32_VideoController]", "Name=NVIDIA GeForce RTX 3050 Laptop GPU", "AdapterRAM=4294967296",
                "PNPDeviceID=PCI\\VEN_10DE&DEV_25A2&SUBSYS_1E4F1043&REV_A1",
                "[MSFT_PhysicalDisk]", "DeviceId=1", "FriendlyName=SanDisk Ultra", "BusType=7", "MediaType=0", "Size=64023257088",
                "[MSFT_PhysicalDisk]", "DeviceId=0", "FriendlyName=SAMSUNG MZVL2512HCJQ-00B00", "BusType=17", "MediaType=4", "Size=512110190592",
                "[Win32_OperatingSystem]", "Caption=Microsoft Windows 11 Home", "OSArchitecture=64비트" }
                .Concat(Enumerable.Repeat(module, 8).SelectMany(m => m.Split('\n'))).ToArray());
            Assert.Equal(String.Join(Environment.NewLine, "[푸른별컴퓨터 사양 확인]", "",
                "■ 모델", "ASUS Zenbook 14 UX3402ZA (노트북)", "",
                "■ CPU", "12th Gen Intel Core i7-1260P (12코어 16스레드)", "",
                "■ 메인보드", "ASUS UX3402ZA", "",
                "■ 램", "총 16GB · 기판 일체형(온보드)", "2GB LPDDR5 4800MHz · Samsung K3LK2K20BM-BGCP × 8", "",
                "■ 그래픽카드", "① NVIDIA GeForce RTX 3050 Laptop GPU · 4GB", "② Intel Iris Xe Graphics (내장 그래픽)", "",
                "■ 저장장치", "NVMe SSD 512GB · SAMSUNG MZVL2512HCJQ-00B00", "",
                "■ 윈도우", "Windows 11 Home (64비트)"), s.ToText());
        }

        [Fact]
        public void FallBacksWhenWmiLacksParts()
        {
            // There are no memory modules or MSFT_PhysicalDisk rows. Total memory therefore comes
            // from TotalPhysicalMemory: 16883200000 / 2^30 ≈ 15.72, shown as about 15.7GB. Disks
            // come from Win32_DiskDrive, where the USB drive drops out and the SCSI drive whose
            // model names NVMe counts as an NVMe SSD.
            Spec s = Collect("[Win32_ComputerSystem]", "Manufacturer=LENOVO", "Model=21HMCTO1WW", "PCSystemType=2", "TotalPhysicalMemory=16883200000",
                "[Win32_ComputerSystemProduct]", "Version=ThinkPad X1 Carbon Gen 11",
                "[Win32_DiskDrive]", "Index=1", "Model=Generic USB Flash Disk", "InterfaceType=USB", "Size=32000000000",
                "[Win32_DiskDrive]", "Index=0", "Model=NVMe SAMSUNG MZVL21T0HCLR-00BL7", "InterfaceType=SCSI", "Size=1024209543168");
            Assert.Equal("Lenovo ThinkPad X1 Carbon Gen 11 (21HMCTO1WW)", s.Model);
            Assert.Equal("총 약 15.7GB", s.RamSummary());
            Assert.Equal("NVMe SSD 1TB · SAMSUNG MZVL21T0HCLR-00BL7", Spec.DiskLine(s.Disks.Single()));
            Assert.Equal("노트북", s.Kind);
        }
    }
}
