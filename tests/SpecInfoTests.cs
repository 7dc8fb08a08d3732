using System.Linq;
using Xunit;

namespace Lordetec.Tests {
    public class SpecInfoTests {
        [Theory]
        [InlineData(17, 0, "", "nvme")]
        [InlineData(11, 3, "Samsung SSD 870 EVO", "hdd")]
        [InlineData(11, 4, "WD Blue SN570 1TB", "nvme")]
        [InlineData(0, 4, "KINGSTON SA400S37240G", "sata-ssd")]
        [InlineData(8, 4, "RAID Volume", "unknown")]
        [InlineData(0, 0, "Samsung SSD 970 EVO Plus", "nvme")]
        [InlineData(0, 0, "CT500MX500SSD1", "sata-ssd")]
        [InlineData(0, 0, "ST2000DM008-2FR102", "hdd")]
        [InlineData(0, 0, "Generic Drive", "unknown")]
        public void ClassifyTakesBusThenMediaThenModel(int bus, int media, string model, string kind) {
            Assert.Equal(kind, SpecInfo.Classify(bus, media, model));
        }

        [Fact]
        public void UsbAndVirtualDisksAreLeftOutOfTheText() {
            string text = Run.Collect("{'MSFT_PhysicalDisk':["
                + "{'FriendlyName':'Samsung SSD 980 1TB','Size':1000204886016,'BusType':17,'MediaType':4},"
                + "{'FriendlyName':'SanDisk Ultra USB 3.0','Size':64023257088,'BusType':7,'MediaType':4},"
                + "{'FriendlyName':'SCST_BIO iSCSI Disk','Size':240057409536,'BusType':9,'MediaType':0},"
                + "{'FriendlyName':'Generic Drive','Size':120034123776,'BusType':11,'MediaType':0},"
                + "{'FriendlyName':'Empty','Size':0,'BusType':11,'MediaType':3}]}").ToText();
            Assert.Contains("[ SSD ]\nNVMe  Samsung SSD 980 1TB  1 TB\n\n[ HDD ]\n없음\n\n[ 저장장치 - 종류 확인 필요 ]\nGeneric Drive  120 GB\n", text);
            Assert.DoesNotContain("SanDisk", text);
            Assert.DoesNotContain("iSCSI", text);
        }

        [Fact]
        public void DiskDriveIsReadOnlyWhenPhysicalDiskAnswersNothing() {
            const string drives = "'Win32_DiskDrive':[{'Model':'ST1000DM010-2EP102','Size':1000202273280,'InterfaceType':'IDE','MediaType':'Fixed hard disk media'},"
                + "{'Model':'Samsung Portable SSD T7','Size':500107862016,'InterfaceType':'SCSI','MediaType':'External hard disk media'}]";
            SpecInfo both = Run.Collect("{'MSFT_PhysicalDisk':[{'FriendlyName':'WDC WD10EZEX','Size':1000204886016,'BusType':11,'MediaType':3}]," + drives + "}");
            Assert.Equal(new[] { "WDC WD10EZEX" }, both.Disks.Select(d => d.Model));
            SpecInfo fallback = Run.Collect("{" + drives + "}");
            Assert.Equal(new[] { "hdd", "sata-ssd" }, fallback.Disks.Select(d => d.Kind));
            Assert.Equal(new[] { false, true }, fallback.Disks.Select(d => d.Usb));
        }

        [Theory]
        [InlineData("0x80CE", "", "삼성")]
        [InlineData("AD00", "", "하이닉스")]
        [InlineData("Crucial Technology", "", "마이크론")]
        [InlineData("Unknown", "HMA82GU6CJR8N-XN", "하이닉스")]
        [InlineData("", "F4-3200C16-8GIS", "외산")]
        [InlineData("FFFF", "", "확인필요")]
        [InlineData("CXMT", "CXMT16G", "외산")]
        [InlineData("Shenzhen", "ABC123", "확인필요")]
        public void RamMakerReadsNameThenCodeThenPart(string mfr, string part, string maker) {
            Assert.Equal(maker, SpecInfo.RamMaker(mfr, part));
        }

        [Theory]
        [InlineData("9E02", "", "커세어")]
        [InlineData("", "KVR26N19S8/8", "킹스톤")]
        [InlineData("Team Group Inc.", "", "팀그룹")]
        [InlineData("", "KD48GU880-32A160U", "클레브")]
        [InlineData("TRANSCEND", "", "Transcend")]
        [InlineData("Samsung", "M378A1K43EB2-CWE", "")]
        public void RamBrandNamesAftermarketBrands(string mfr, string part, string brand) {
            Assert.Equal(brand, SpecInfo.RamBrand(mfr, part));
        }

        [Theory]
        [InlineData("HX432C16PB3/8", 3200)]
        [InlineData("BLS8G4D30AESBK", 0)]
        [InlineData("BL16G36C16U4B.16FE", 3600)]
        [InlineData("CMK32GX5M2B5600C36", 5600)]
        [InlineData("F4-1066C7D-4GBRH", 0)]
        [InlineData("M378A1K43EB2-CWE", 0)]
        public void PartMhzReadsSpeedFromPartNumber(string part, int mhz) {
            Assert.Equal(mhz, SpecInfo.PartMhz(part));
        }

        [Fact]
        public void UnknownDdrIsGuessedFromPartThenSpeed() {
            SpecInfo s = Run.Collect("{'Win32_PhysicalMemory':["
                + "{'Capacity':8589934592,'SMBIOSMemoryType':0,'Speed':1600,'PartNumber':'KHX1600C10D3/8G'},"
                + "{'Capacity':8589934592,'SMBIOSMemoryType':0,'Speed':4800,'PartNumber':'KF548C38-16'},"
                + "{'Capacity':8589934592,'SMBIOSMemoryType':2,'Speed':2400,'PartNumber':'Module'},"
                + "{'Capacity':8589934592,'SMBIOSMemoryType':0,'Speed':4800,'PartNumber':''},"
                + "{'Capacity':8589934592,'SMBIOSMemoryType':0,'Speed':1333,'PartNumber':''},"
                + "{'Capacity':8589934592,'SMBIOSMemoryType':0,'Speed':0,'PartNumber':''},"
                + "{'Capacity':0,'SMBIOSMemoryType':26,'Speed':3200}]}");
            Assert.Equal(new[] { "DDR3", "DDR5", "DDR4", "DDR5", "DDR3", "" }, s.Rams.Select(r => r.Ddr));
        }

        [Fact]
        public void GpusSkipVirtualWarnOnBasicDriverAndTrustSmallAdapterRam() {
            SpecInfo s = Run.Collect("{'Win32_VideoController':["
                + "{'Name':'Parsec Virtual Display Adapter','AdapterRAM':0},"
                + "{'Name':'Microsoft 기본 디스플레이 어댑터','AdapterRAM':0},"
                + "{'Name':'NVIDIA GeForce RTX 3070','AdapterRAM':4293918720},"
                + "{'Name':'AMD Radeon RX 550','AdapterRAM':2147483648}]}");
            Assert.Equal(new[] { "NVIDIA GeForce RTX 3070:0", "AMD Radeon RX 550:2" }, s.Gpus.Select(g => g.Name + ":" + g.VramGB));
            Assert.Equal(new[] { "그래픽 드라이버가 없어 그래픽카드 모델을 확인하지 못했습니다." }, s.Warnings);
        }

        [Fact]
        public void LaptopComesFromChassisTypes() {
            Assert.Contains("(노트북)", Run.Collect("{'Win32_SystemEnclosure':[{'ChassisTypes':[1]},{'ChassisTypes':[3,10]}]}").ToText());
            Assert.False(Run.Collect("{'Win32_SystemEnclosure':[{'ChassisTypes':[3]}]}").Laptop);
        }

        [Theory]
        [InlineData(465.76, "466 GB")]
        [InlineData(1000.2, "1 TB")]
        [InlineData(1920.38, "1.9 TB")]
        public void CapSwitchesToTbAtAThousandGb(double gb, string text) {
            Assert.Equal(text, SpecInfo.Cap(gb));
        }
    }
}
