/*
 * Collects a Windows PC's hardware specification from WMI queries and the registry, then turns it
 * into Korean order text (ToText) or a dictionary payload (ToPayload). Collect builds one SpecInfo
 * and runs five readers in turn through Safe, so an exception in one section is logged to Errors
 * and the remaining sections still run. The readers fill the public fields through the helpers S,
 * L and Q, which turn WMI failures into "", 0 or an empty list. Static classifiers (RamMaker,
 * RamBrand, PartMhz, Classify) map raw strings and codes to labels. The label and filter members
 * only read the fields afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace Lordetec
{
    public class GpuInfo
    {
        public string Name = "";
        /// <summary>
        /// Whole GB, rounded from bytes / 2^30; 0 means unknown, and ToText then prints no size.
        /// </summary>
        public double VramGB;
    }

    public class RamInfo
    {
        /// <summary>
        /// Whole GB rounded from bytes / 2^30, e.g. 8589934592 bytes → 8.
        /// </summary>
        public double GB;
        public string Ddr = "";
        public int Mhz;          // 확인된 최대 속도
        public int RunMhz;       // 지금 동작 중인 속도
        public string Maker = ""; // 삼성 / 하이닉스 / 마이크론 / 외산 / 확인필요
        public string Brand = ""; // 외산일 때 브랜드명: G.SKILL / 커세어 / 킹스톤 / 팀그룹 ...
        public string Part = "";  // 제조사·브랜드를 파악하지 못했을 때 보여줄 원본 정보
    }

    public class DiskInfo
    {
        public string Model = "";
        /// <summary>
        /// Decimal GB (bytes / 10^9), unlike RAM and VRAM, e.g. 512110190592 bytes → 512.11.
        /// </summary>
        public double GB;
        public string Kind = "unknown"; // nvme | sata-ssd | hdd | unknown
        /// <summary>
        /// USB disks are dropped by RealDisks, so they never reach the SSD/HDD sections of ToText.
        /// </summary>
        public bool Usb;
    }

    public class SpecInfo
    {
        public string Cpu = "";
        public int Cores;
        public int Threads;
        public List<GpuInfo> Gpus = new List<GpuInfo>();
        public string BoardMaker = "";
        public string Board = "";
        public string SystemName = "";
        public string Os = "";
        public bool Laptop;
        public List<RamInfo> Rams = new List<RamInfo>();
        public List<DiskInfo> Disks = new List<DiskInfo>();

        /// <summary>
        /// Non-fatal notes such as a GPU with no driver. Errors holds one "section: ExceptionType
        /// message" line per section that threw inside Safe. ToText and ToPayload use neither list.
        /// </summary>
        public List<string> Warnings = new List<string>();
        public List<string> Errors = new List<string>();

        /// <summary>
        /// Returns the property as a trimmed string, or "" when it is null or the indexer throws,
        /// e.g. for a property absent from the query result.
        /// </summary>
        static string S(ManagementBaseObject o, string key)
        {
            try
            {
                var v = o[key];
                return v == null ? "" : v.ToString().Trim();
            }
            catch { return ""; }
        }

        /// <summary>
        /// Returns 0 on null or when the value can't convert to Int64, so callers treat 0 as
        /// "unknown" and skip or fall back.
        /// </summary>
        static long L(ManagementBaseObject o, string key)
        {
            try
            {
                var v = o[key];
                return v == null ? 0 : Convert.ToInt64(v);
            }
            catch { return 0; }
        }

        /// <summary>
        /// Runs a WQL query in the given namespace with a 15-second timeout and copies every result
        /// into a list. On any exception it returns what was gathered so far, which may be nothing.
        /// Callers therefore never see a query error.
        /// </summary>
        static List<ManagementBaseObject> Q(string wql, string scope)
        {
            var list = new List<ManagementBaseObject>();
            try
            {
                var opts = new EnumerationOptions
                {
                    Timeout = TimeSpan.FromSeconds(15),
                    ReturnImmediately = true,
                    Rewindable = false
                };
                using (var s = new ManagementObjectSearcher(new ManagementScope(scope), new ObjectQuery(wql), opts))
                    foreach (var o in s.Get()) list.Add(o);
            }
            catch { }
            return list;
        }

        /// <summary>
        /// Default namespace for the Win32_* classes.
        /// </summary>
        static List<ManagementBaseObject> Q(string wql) { return Q(wql, @"root\cimv2"); }

        // 항목 하나가 실패해도 나머지는 계속 수집한다.
        void Safe(string what, Action a)
        {
            try { a(); }
            catch (Exception e) { Errors.Add(what + ": " + e.GetType().Name + " " + e.Message); }
        }

        /// <summary>
        /// The labels passed to Safe become the prefixes of the Errors entries. The order only
        /// matters for the order of those entries, since no reader depends on another's fields.
        /// </summary>
        public static SpecInfo Collect()
        {
            var s = new SpecInfo();
            s.Safe("CPU", delegate { s.ReadBasics(); });
            s.Safe("노트북 판별", delegate { s.Laptop = DetectLaptop(); });
            s.Safe("그래픽카드", delegate { s.ReadGpus(); });
            s.Safe("메모리", delegate { s.ReadRams(); });
            s.Safe("저장장치", delegate { s.ReadDisks(); });
            return s;
        }

        void ReadBasics()
        {
            // Take(1) keeps only the first processor, so Cores and Threads describe one socket on
            // multi-socket machines. The Regex collapses runs of whitespace in the name to single
            // spaces.
            foreach (var o in Q("SELECT Name,NumberOfCores,NumberOfLogicalProcessors FROM Win32_Processor").Take(1))
            {
                Cpu = Regex.Replace(S(o, "Name"), @"\s+", " ");
                Cores = (int)L(o, "NumberOfCores");
                Threads = (int)L(o, "NumberOfLogicalProcessors");
            }
            foreach (var o in Q("SELECT Manufacturer,Product FROM Win32_BaseBoard").Take(1))
            {
                BoardMaker = S(o, "Manufacturer");
                Board = S(o, "Product");
            }
            // Joining with a space and trimming leaves no stray space when one part is empty.
            foreach (var o in Q("SELECT Manufacturer,Model FROM Win32_ComputerSystem").Take(1))
                SystemName = (S(o, "Manufacturer") + " " + S(o, "Model")).Trim();
            foreach (var o in Q("SELECT Caption,OSArchitecture FROM Win32_OperatingSystem").Take(1))
                Os = (S(o, "Caption") + " " + S(o, "OSArchitecture")).Trim();
        }

        static bool DetectLaptop()
        {
            // ChassisTypes: 8~10(노트북/휴대), 14(노트북), 30~32(태블릿·탈착)
            int[] mobile = { 8, 9, 10, 14, 30, 31, 32 };
            // Any enclosure listing any mobile type makes the machine a laptop; an exception on
            // one enclosure is swallowed and the next one is checked.
            foreach (var o in Q("SELECT ChassisTypes FROM Win32_SystemEnclosure"))
            {
                try
                {
                    // A value that is not a ushort[] gives null and is skipped.
                    var arr = o["ChassisTypes"] as ushort[];
                    if (arr != null && arr.Any(delegate (ushort t) { return mobile.Contains(t); }))
                        return true;
                }
                catch { }
            }
            return false;
        }

        // 드라이버마다 다르게 적혀 있는 VRAM 값을 레지스트리에서 직접 읽는다
        // (Win32_VideoController.AdapterRAM 은 UINT32라 4GB를 넘으면 0으로 나온다).
        static double RegistryVramGB(string name)
        {
            const string key = @"SYSTEM\CurrentControlSet\Control\Class\{4d36e968-e325-11ce-bfc1-08002be10318}";
            // Scans subkeys 0000 to 0015 (the "D4" format). The first subkey whose DriverDesc
            // equals the WMI adapter name after trimming and has a positive size decides the
            // result.
            for (int i = 0; i < 16; i++)
            {
                try
                {
                    using (var sub = Registry.LocalMachine.OpenSubKey(key + @"\" + i.ToString("D4")))
                    {
                        if (sub == null) continue;
                        // Concatenating with "" turns a missing DriverDesc into "" instead of
                        // null.
                        if ((sub.GetValue("DriverDesc") + "").Trim() != name.Trim()) continue;
                        double bytes = ToBytes(sub.GetValue("HardwareInformation.qwMemorySize"));
                        // The 64-bit size is preferred; the 32-bit value is only read when the
                        // first gives 0 or less.
                        if (bytes <= 0) bytes = ToBytes(sub.GetValue("HardwareInformation.MemorySize"));
                        // Rounded to whole GB, e.g. 8589934592 bytes → 8.
                        if (bytes > 0) return Math.Round(bytes / 1073741824.0);
                    }
                }
                catch { }
            }
            return 0;
        }

        static double ToBytes(object v)
        {
            if (v == null) return 0;
            var b = v as byte[];
            if (b != null)
            {
                if (b.Length >= 8) return BitConverter.ToUInt64(b, 0);
                if (b.Length >= 4) return BitConverter.ToUInt32(b, 0);
                return 0;
            }
            try { return Convert.ToDouble(v); }
            catch { return 0; }
        }

        void ReadGpus()
        {
            foreach (var o in Q("SELECT Name,AdapterRAM FROM Win32_VideoController"))
            {
                string name = S(o, "Name");
                // Remote, mirror and virtual adapters are dropped silently, with no warning.
                if (name == "" || Regex.IsMatch(name, @"Remote|Mirror|Virtual|Parsec|Citrix|VMware|Hyper-V", RegexOptions.IgnoreCase))
                    continue;
                // Each adapter running the generic display driver adds its own warning, so two
                // such adapters give two identical lines.
                if (Regex.IsMatch(name, @"Basic Display|기본 디스플레이", RegexOptions.IgnoreCase))
                {
                    Warnings.Add("그래픽 드라이버가 없어 그래픽카드 모델을 확인하지 못했습니다.");
                    continue;
                }

                double vram = RegistryVramGB(name);
                if (vram <= 0)
                {
                    long b = L(o, "AdapterRAM");
                    // AdapterRAM is only trusted below 4e9 bytes because the field can't hold
                    // larger sizes, e.g. 2147483648 → 2 GB. Otherwise VramGB stays 0.
                    if (b > 0 && b < 4000000000L) vram = Math.Round(b / 1073741824.0);
                }
                Gpus.Add(new GpuInfo { Name = name, VramGB = vram });
            }
        }

        // JEDEC 제조사 코드 → 브랜드
        //   3사 : 삼성 0xCE / 하이닉스 0xAD / 마이크론 0x2C
        //   그 외 : G.SKILL 0x04CD / 커세어 0x029E / 킹스톤 0x0198
        //           팀그룹 0x04EF / ADATA 0x04CB
        // Manufacturer가 비어 있는 모듈도 많아 PartNumber 등으로도 판단한다.
        public static string RamMaker(string mfr, string part)
        {
            // Checks run in this order: vendor name, then JEDEC code, then part-number prefix,
            // then RamBrand, then placeholder values, then a broad brand list. Separators are
            // stripped first, so "0x80CE" becomes "0X80CE" and then code "80CE" → 삼성. Crucial
            // matches the 마이크론 rule here, so its Maker is 마이크론 while RamBrand still returns 크루셜.
            string m = Regex.Replace(mfr ?? "", @"[\s\-_\.]", "").ToUpperInvariant();
            if (m.Contains("SAMSUNG")) return "삼성";
            if (m.Contains("HYNIX")) return "하이닉스";
            if (Regex.IsMatch(m, @"MICRON|CRUCIAL|SPECTEK")) return "마이크론";

            string code = Regex.Replace(m, @"^0X", "");
            if (code == "CE" || code == "80CE" || code == "00CE" || code == "CE00") return "삼성";
            if (code == "AD" || code == "80AD" || code == "00AD" || code == "AD00") return "하이닉스";
            if (code == "2C" || code == "802C" || code == "002C" || code == "2C00") return "마이크론";

            string p = Regex.Replace(part ?? "", @"[\s\-]", "").ToUpperInvariant();
            // Hyphens are removed from p here. For mfr "" and part "F4-3200C16-8GVKB", none of
            // these prefixes match, but RamBrand keeps the hyphen, matches ^F[345]-\d{4}, and the
            // result is 외산.
            if (Regex.IsMatch(p, @"^M[0-9]")) return "삼성";
            if (p.StartsWith("HM")) return "하이닉스";
            if (Regex.IsMatch(p, @"^(MT|CT)")) return "마이크론";
            if (RamBrand(mfr, part) != "") return "외산";

            // Empty or placeholder vendors such as "Unknown", "0000" or "FFFF" give 확인필요.
            if (m == "" || Regex.IsMatch(m, @"^(UNKNOWN|UNDEFINED|NOTSPECIFIED|TOBEFILLED|00+|FFFF?)$"))
                return "확인필요";
            // Catches brands RamBrand lacks, e.g. CXMT. These get 외산 with an empty Brand, so
            // RamMakerLabel shows just "외산".
            if (Regex.IsMatch(m + p, @"KINGSTON|CORSAIR|GSKILL|TEAM|ADATA|PATRIOT|TRANSCEND|APACER|PNY|KLEVV|ESSENCORE|GEIL|MUSHKIN|LEXAR|TIMETEC|NETAC|GIGABYTE|RAMAXEL|NANYA|CXMT|KINGMAX|GOODRAM|SILICONPOWER|^KVR|^HX[0-9]|^CM[A-Z0-9]|^F[345][0-9]"))
                return "외산";
            return "확인필요";
        }

        // 제조사 필드가 3사로만 잡혀 있으니, 외산이면 실제 브랜드를 따로 보여줘야 한다.
        public static string RamBrand(string mfr, string part)
        {
            // Unlike RamMaker, p keeps hyphens, which the G.SKILL rule needs. The first matching
            // line wins, in the order written.
            string m = Regex.Replace(mfr ?? "", @"[\s\-_\.]", "").ToUpperInvariant();
            string code = Regex.Replace(m, @"^0X", "");
            string p = Regex.Replace(part ?? "", @"\s", "").ToUpperInvariant();

            if (m.Contains("GSKILL") || code == "04CD" || code == "CD04" || code == "84CD" || Regex.IsMatch(p, @"^F[345]-\d{4}")) return "G.SKILL";
            if (m.Contains("CORSAIR") || code == "029E" || code == "9E02" || code == "829E" || Regex.IsMatch(p, @"^CM[A-Z]\d")) return "커세어";
            if (m.Contains("KINGSTON") || code == "0198" || code == "9801" || code == "8198" || Regex.IsMatch(p, @"^(KF\d|KHX|HX\d|KVR|KCP|ACR)")) return "킹스톤";
            if (m.Contains("TEAM") || code == "04EF" || code == "EF04" || code == "84EF" || Regex.IsMatch(p, @"^(TF|TLZ|TED|FF\d|TDT|TPD|TPR)")) return "팀그룹";
            if (m.Contains("ADATA") || code == "04CB" || code == "CB04" || code == "84CB" || Regex.IsMatch(p, @"^(AX[45]|AD[45]|AX5)")) return "ADATA";
            if (m.Contains("CRUCIAL") || Regex.IsMatch(p, @"^(BL\d|BLS|BLM|CT\d)")) return "크루셜";
            if (m.Contains("PATRIOT") || Regex.IsMatch(p, @"^(PSD|PVS|PVB|PV\d|PVE)")) return "패트리어트";
            if (m.Contains("GEIL") || Regex.IsMatch(p, @"^(GWB|GLS|GAE|GOSG)")) return "게일";
            if (Regex.IsMatch(m, @"KLEVV|ESSENCORE") || Regex.IsMatch(p, @"^KD[45]")) return "클레브";
            foreach (var b in new[] { "TRANSCEND", "APACER", "PNY", "MUSHKIN", "LEXAR", "TIMETEC", "NETAC", "GIGABYTE", "RAMAXEL", "NANYA", "KINGMAX", "GOODRAM", "SILICONPOWER" })
                if (m.Contains(b)) return b.Substring(0, 1) + b.Substring(1).ToLowerInvariant();
            return "";
        }

        // SPD 블록에 속도가 없는 모듈이 많아 PartNumber 규칙으로 보완한다.
        // KF556→5600, PVB532G536C40 처럼 적힌 것을 잡아낸다.
        public static int PartMhz(string part)
        {
            // Whitespace is removed but hyphens are kept. The first rule whose pattern matches
            // decides; if ok rejects that value the method returns 0 without trying later rules.
            string p = Regex.Replace(part ?? "", @"\s", "").ToUpperInvariant();
            // Speeds outside 1333–9000 MHz count as not found.
            Func<int, int> ok = delegate (int v) { return (v >= 1333 && v <= 9000) ? v : 0; };

            Match m;
            // "F4-3200C16-8GVKB" → 3200.
            if ((m = Regex.Match(p, @"^F[345]-(\d{4})")).Success) return ok(int.Parse(m.Groups[1].Value)); // G.SKILL
            if ((m = Regex.Match(p, @"^KF[45](\d{2})C")).Success) return ok(int.Parse(m.Groups[1].Value) * 100);
            if ((m = Regex.Match(p, @"^HX[45](\d{2})C")).Success) return ok(int.Parse(m.Groups[1].Value) * 100);
            if ((m = Regex.Match(p, @"^KHX(\d{4})C")).Success) return ok(int.Parse(m.Groups[1].Value));
            if ((m = Regex.Match(p, @"^BL[SMT]?\d+G(\d{2})C")).Success) return ok(int.Parse(m.Groups[1].Value) * 100);
            // "CMK16GX4M2B3200C16" → CMK, lazy "16GX4", "M2B", then "3200" → 3200.
            if ((m = Regex.Match(p, @"^CM[A-Z]\w*?M\d[A-Z](\d{4})C\d")).Success) return ok(int.Parse(m.Groups[1].Value));
            if ((m = Regex.Match(p, @"G(\d{4})HC\d")).Success) return ok(int.Parse(m.Groups[1].Value));
            if ((m = Regex.Match(p, @"^AX[45]U(\d{4})")).Success) return ok(int.Parse(m.Groups[1].Value));
            // Three digits times ten, e.g. "PVE416G320C6" → 320 → 3200.
            if ((m = Regex.Match(p, @"^PV[SBE]?\d{3}G(\d{3})C")).Success) return ok(int.Parse(m.Groups[1].Value) * 10);
            return 0;
        }

        // 속도 판단은 확인된 최대 속도로 해야 한다.
        // 낮아진 현재 동작 속도로 판단하면 실제보다 낮게 나온다.
        void ReadRams()
        {
            // Modules with no capacity are skipped.
            foreach (var o in Q("SELECT Capacity,SMBIOSMemoryType,Speed,ConfiguredClockSpeed,Manufacturer,PartNumber FROM Win32_PhysicalMemory"))
            {
                long cap = L(o, "Capacity");
                if (cap <= 0) continue;

                int speed = (int)L(o, "Speed"); // 모듈/JEDEC 최대 속도
                int run = (int)L(o, "ConfiguredClockSpeed"); // 현재 동작 속도
                int fromPart = PartMhz(S(o, "PartNumber"));
                // The highest of the three sources wins. Speed 2133, run 2133 and part F4-3200…
                // give Mhz 3200 and RunMhz 2133.
                int best = Math.Max(fromPart, Math.Max(speed, run));

                string ddr = "";
                // SMBIOS memory type codes; any other code leaves ddr empty for the fallback
                // below.
                switch ((int)L(o, "SMBIOSMemoryType"))
                {
                    case 20: ddr = "DDR"; break;
                    case 21: ddr = "DDR2"; break;
                    case 24: ddr = "DDR3"; break;
                    case 26: ddr = "DDR4"; break;
                    case 34: ddr = "DDR5"; break;
                }
                // SMBIOS 메모리 종류를 알 수 없으면 파트넘버·속도로 보완한다.
                if (ddr == "")
                {
                    string p = S(o, "PartNumber").ToUpperInvariant();
                    // Part-number rules are tried as DDR3, then DDR5, then DDR4. Only then the raw
                    // Speed (not best) decides, e.g. 3200 → DDR4. A Speed of 0 leaves ddr "".
                    if (Regex.IsMatch(p, @"^(F3-|KHX\d{4}C\d+D3)")) ddr = "DDR3";
                    else if (p.Contains("DDR5") || Regex.IsMatch(p, @"^(F5-|KF5|AX5|BL5)|X5M\d")) ddr = "DDR5";
                    else if (p.Contains("DDR4") || Regex.IsMatch(p, @"^(F4-|KF4|HX4|KHX|AX4|BL\d)|X4M\d")) ddr = "DDR4";
                    else if (speed >= 4400) ddr = "DDR5";
                    else if (speed >= 2133) ddr = "DDR4";
                    else if (speed >= 800) ddr = "DDR3";
                }
                // RunMhz falls back to Speed when ConfiguredClockSpeed is 0.
                Rams.Add(new RamInfo
                {
                    GB = Math.Round(cap / 1073741824.0),
                    Ddr = ddr,
                    Mhz = best,
                    RunMhz = run > 0 ? run : speed,
                    Maker = RamMaker(S(o, "Manufacturer"), S(o, "PartNumber")),
                    Brand = RamBrand(S(o, "Manufacturer"), S(o, "PartNumber")),
                    Part = S(o, "PartNumber")
                });
            }
        }

        void ReadDisks()
        {
            // MSFT_PhysicalDisk는 종류(NVMe/SSD/HDD/USB)를 정확히 준다
            var pd = Q("SELECT FriendlyName,Size,BusType,MediaType FROM MSFT_PhysicalDisk",
                       @"root\Microsoft\Windows\Storage");
            // Disks of size 0 are skipped; GB uses decimal units.
            foreach (var o in pd)
            {
                long size = L(o, "Size");
                if (size <= 0) continue;
                string model = S(o, "FriendlyName");
                Disks.Add(new DiskInfo
                {
                    Model = model,
                    GB = size / 1000000000.0,
                    Kind = Classify((int)L(o, "BusType"), (int)L(o, "MediaType"), model),
                    Usb = L(o, "BusType") == 7
                });
            }
            // The fallback runs only when the Storage query returned nothing. If it returned only
            // zero-size disks, Disks stays empty.
            if (pd.Count > 0) return;

            // 보완
            foreach (var o in Q("SELECT Model,Size,InterfaceType,MediaType FROM Win32_DiskDrive"))
            {
                long size = L(o, "Size");
                if (size <= 0) continue;
                string model = S(o, "Model");
                // Without bus or media codes, Classify gets 0, 0 here, so only its model-name
                // rules apply.
                bool usb = S(o, "InterfaceType").ToUpperInvariant() == "USB" ||
                           S(o, "MediaType").Contains("External");
                Disks.Add(new DiskInfo
                {
                    Model = model,
                    GB = size / 1000000000.0,
                    Kind = Classify(0, 0, model),
                    Usb = usb
                });
            }
        }

        /// <summary>
        /// Priority is the NVMe bus, then HDD media, then SSD media, then model-name patterns. An
        /// SSD on a bus other than SATA or 0 is "unknown" unless its name looks like NVMe. Example:
        /// Classify(0, 0, "Samsung SSD 970 EVO Plus") matches \b9[6-9]0 (EVO|PRO) → "nvme".
        /// "ST1000DM010" → "hdd".
        /// </summary>
        public static string Classify(int bus, int media, string model)
        {
            string name = (model ?? "").ToUpperInvariant();
            if (bus == 17) return "nvme";        // NVMe
            if (media == 3) return "hdd";        // HDD
            if (media == 4)                      // SSD
            {
                if (Regex.IsMatch(name, @"NVME|\bSN[5-9]\d\d|\bPM9\d\d|\b9[6-9]0 (EVO|PRO)")) return "nvme";
                return bus == 11 || bus == 0 ? "sata-ssd" : "unknown"; // 11=SATA
            }
            // 모델명으로 보완
            if (Regex.IsMatch(name, @"NVME|\bSN[5-9]\d\d|\bPM9\d\d|\b9[6-9]0 (EVO|PRO)")) return "nvme";
            if (Regex.IsMatch(name, @"SSD|EVO|\bSA400|\bMX500|\bBX500")) return "sata-ssd";
            if (Regex.IsMatch(name, @"^WDC WD|^ST\d|^HGST|^TOSHIBA (DT|MQ|MG)|^HITACHI|^HDS")) return "hdd";
            return "unknown";
        }

        /// <summary>
        /// "unknown" and any unrecognised string get the fallback label.
        /// </summary>
        public static string KindLabel(string kind)
        {
            switch (kind)
            {
                case "nvme": return "NVMe SSD (M.2)";
                case "sata-ssd": return "SATA SSD";
                case "hdd": return "HDD (하드디스크)";
                default: return "저장장치 (종류 확인 필요)";
            }
        }

        // 용량 표기
        public static string Cap(double gb)
        {
            // 1,000GB 이상은 1.0TB / 1.2TB / 2.0TB 형식 (1자리 소수)
            if (gb >= 1000) { double tb = Math.Round(gb / 100.0) / 10.0; return tb.ToString("0.#") + " TB"; }
            // Under 1000 rounds to whole GB, e.g. 512.11 → "512 GB". The branch above rounds to
            // tenths of a TB: 1536 → "1.5 TB", while 2000 gives "2 TB" because "0.#" drops a
            // trailing zero.
            return Math.Round(gb).ToString("0") + " GB";
        }

        /// <summary>
        /// Sends only a subset of the fields. Unlike ToText, the disk list includes USB and virtual
        /// disks, since it reads Disks rather than RealDisks.
        /// </summary>
        public Dictionary<string, object> ToPayload()
        {
            return new Dictionary<string, object>
            {
                { "cpu", Cpu },
                { "board", Board },
                { "laptop", Laptop },
                { "gpus", Gpus.Select(delegate (GpuInfo g) { return new Dictionary<string, object> { { "name", g.Name }, { "vramGB", g.VramGB } }; }).ToList() },
                { "rams", Rams.Select(delegate (RamInfo r) { return new Dictionary<string, object> { { "gb", r.GB }, { "ddr", r.Ddr }, { "mhz", r.Mhz }, { "maker", r.Maker } }; }).ToList() },
                { "disks", Disks.Select(delegate (DiskInfo d) { return new Dictionary<string, object> { { "model", d.Model }, { "gb", d.GB }, { "kind", d.Kind }, { "usb", d.Usb } }; }).ToList() }
            };
        }

        public static bool IsVirtual(string model)
        {
            // Case-insensitive match on the model name; a null model counts as not virtual.
            return Regex.IsMatch(model ?? "", @"SCST|iSCSI|Virtual\s*Disk|VHD|Msft\s*Virtual|ccBoot|NxD|Diskless", RegexOptions.IgnoreCase);
        }

        // 회신에는 실제 장착된 저장장치만 넣는다. iSCSI LUN 같은 무디스크(net-boot) 볼륨과
        // SD/메모리 카드 리더(USB)는 제외한다.
        public IEnumerable<DiskInfo> RealDisks
        {
            // Re-filters Disks on every enumeration; Ssds, Hdds and UnknownDisks copy the result
            // into new lists.
            get { return Disks.Where(delegate (DiskInfo d) { return !d.Usb && !IsVirtual(d.Model); }); }
        }
        public List<DiskInfo> Ssds { get { return RealDisks.Where(delegate (DiskInfo d) { return d.Kind == "nvme" || d.Kind == "sata-ssd"; }).ToList(); } }
        public List<DiskInfo> Hdds { get { return RealDisks.Where(delegate (DiskInfo d) { return d.Kind == "hdd"; }).ToList(); } }
        /// <summary>
        /// In practice this means Kind "unknown", since Classify returns only the four kinds.
        /// </summary>
        public List<DiskInfo> UnknownDisks { get { return RealDisks.Where(delegate (DiskInfo d) { return d.Kind != "nvme" && d.Kind != "sata-ssd" && d.Kind != "hdd"; }).ToList(); } }

        /// <summary>
        /// Sums the rounded per-module sizes; 0 when there are no modules.
        /// </summary>
        public double RamTotalGB { get { return Rams.Sum(delegate (RamInfo r) { return r.GB; }); } }

        public static string SsdLabel(DiskInfo d)
        {
            // Any kind other than "nvme" is labelled SATA; Ssds only passes nvme and sata-ssd.
            return (d.Kind == "nvme" ? "NVMe" : "SATA") + "  " + d.Model + "  " + Cap(d.GB);
        }

        // 표시용 제조사명. 외산이면 실제 브랜드명을 쓴다.
        public static string RamMakerLabel(RamInfo r)
        {
            if (r.Maker == "확인필요") return "제조사 확인 필요";
            // 외산 with no Brand falls through and shows "외산".
            if (r.Maker == "외산" && r.Brand != "") return r.Brand;
            return r.Maker;
        }

        // 지금 동작 속도가 줄어든 것일 수 있으므로 확인된 최대 속도를 강조한다.
        public static string RamSpeed(RamInfo r)
        {
            // The note appears only when the running speed is more than 50 MHz below Mhz. Mhz 3200
            // with run 3150 shows no note; run 2133 gives "3200MHz (지금 2133MHz로 동작 중)".
            return r.Mhz + "MHz" + (r.RunMhz > 0 && r.RunMhz < r.Mhz - 50 ? " (지금 " + r.RunMhz + "MHz로 동작 중)" : "");
        }

        public static string RamLabel(RamInfo r)
        {
            // Example: "16GB  DDR4  3200MHz  삼성". The raw part number is appended only when the
            // maker is 확인필요.
            return r.GB + "GB  " + r.Ddr + "  " + RamSpeed(r) + "  " + RamMakerLabel(r)
                   + (r.Maker == "확인필요" && r.Part != "" ? " (" + r.Part + ")" : "");
        }

        // 판매자가 주문 메시지에 붙일 텍스트
        public string ToText()
        {
            // Sections are printed in a fixed order, and empty sections print a placeholder. Disks
            // come only from RealDisks, so USB and virtual disks never appear.
            var sb = new StringBuilder();
            sb.AppendLine("[ CPU ]").AppendLine(Cpu + "  (" + Cores + "코어 / " + Threads + "스레드)").AppendLine();
            // Falls back to 확인 필요 when both board fields are empty.
            sb.AppendLine("[ 메인보드 ]").AppendLine(Or((BoardMaker + " " + Board).Trim(), "확인 필요")).AppendLine();

            // The total is shown only when at least one module was read.
            sb.AppendLine("[ 메모리 ]" + (Rams.Count > 0 ? "  총 " + RamTotalGB + "GB" : ""));
            if (Rams.Count == 0) sb.AppendLine("확인 필요");
            foreach (var r in Rams) sb.AppendLine(RamLabel(r));
            sb.AppendLine();

            sb.AppendLine("[ 그래픽카드 ]");
            if (Gpus.Count == 0) sb.AppendLine("확인 필요");
            foreach (var g in Gpus) sb.AppendLine(g.Name + (g.VramGB > 0 ? "  " + g.VramGB + "GB" : ""));
            sb.AppendLine();

            var ssd = Ssds;
            sb.AppendLine("[ SSD ]");
            if (ssd.Count == 0) sb.AppendLine("없음");
            foreach (var d in ssd) sb.AppendLine(SsdLabel(d));
            sb.AppendLine();

            var hdd = Hdds;
            sb.AppendLine("[ HDD ]");
            if (hdd.Count == 0) sb.AppendLine("없음");
            foreach (var d in hdd) sb.AppendLine(d.Model + "  " + Cap(d.GB));

            // Each unknown disk repeats the section heading.
            foreach (var d in UnknownDisks)
                sb.AppendLine().AppendLine("[ 저장장치 - 종류 확인 필요 ]").AppendLine(d.Model + "  " + Cap(d.GB));
            sb.AppendLine();

            // Os is printed as read, so an empty value gives an empty line.
            sb.AppendLine("[ 참고 ]").AppendLine(Or(SystemName, "-") + (Laptop ? "  (노트북)" : "")).AppendLine(Os);
            return sb.ToString();
        }

        /// <summary>
        /// A whitespace-only value also counts as missing.
        /// </summary>
        static string Or(string v, string d) { return string.IsNullOrWhiteSpace(v) ? d : v; }
    }
}
