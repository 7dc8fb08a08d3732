/*
 * Entry point that sends every unhandled error to one logging dialog. Depending on command-line
 * switches, it then writes a spec dump to a file, writes a RAM-label check to a file, or opens the
 * main window. The --api= switch overwrites Api before any branch runs, and the last matching
 * argument wins. RoundButton reuses the rounded path helper from MainForm.
 */
using System;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Management;
using System.Web.Script.Serialization;
using System.Text;
using System.Threading;

namespace Lordetec {
    static class Program {
        // 오류는 예쁜 창 하나 + 기록 파일 하나로
        public static void Fail(string where, Exception e) {
            string n = Environment.NewLine;
            string detail = "[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "] " + where + n
                          + e.ToString() + n + Environment.OSVersion + " / .NET " + Environment.Version + n;
            string file = "";
            try {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "언더컴_사양체크_오류.txt");
                File.AppendAllText(path, detail, Encoding.UTF8);
                file = path;
            } catch {}
            try {
                MessageBox.Show("사양을 읽는 중 문제가 생겼습니다." + n + n
                    + (file != "" ? "바탕화면의 '언더컴_사양체크_오류.txt' 파일을" : "이 창을 사진으로 찍어")
                    + " 카카오톡으로 보내주시거나 010-0000-0000으로 전화 주세요." + n + n + e.Message, "언더컴 PC 사양체크");
            } catch {}
        }

        [STAThread] static void Main(string[] args) {
            Application.ThreadException += delegate(object o, ThreadExceptionEventArgs e) { Fail("화면", e.Exception); };
            // CatchException routes UI-thread exceptions to the ThreadException handler above
            // rather than the default dialog.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            AppDomain.CurrentDomain.UnhandledException += delegate(object o, UnhandledExceptionEventArgs e) {
                Fail("실행", e.ExceptionObject as Exception ?? new Exception("알 수 없는 오류"));
            };
            try { ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12; } catch {}
            foreach (string a in args) if (a.StartsWith("--api=")) Api = a.Substring(6);

            // The text after the seven-character --dump= prefix is the output path. The file holds
            // the plain-text spec, a newline, then the JSON payload, and the program exits without
            // showing a window.
            string dump = Array.Find(args, a => a.StartsWith("--dump="));
            if (dump != null) {
                SpecInfo s = SpecInfo.Collect();
                string json = new JavaScriptSerializer().Serialize(s.ToPayload());
                File.WriteAllText(dump.Substring(7), s.ToText() + "\n" + json, Encoding.UTF8);
                return;
            }
            string ram = Array.Find(args, a => a.StartsWith("--ramtest="));
            if (ram != null) {
                // Each row holds a maker code, a part number and two reported speeds, fed through
                // the same labelling helpers the real scan uses.
                string[][] c = { new[] {"04CD","F4-3600C16-8GVKB","2133","2133"}, new[] {"Unknown","F4-3200C16-16GVK","2133","2133"}, new[] {"G Skill Intl","F5-6000J3636F16G","4800","4800"}, new[] {"029E","CMK16GX4M2B3200C16","2133","2133"}, new[] {"Corsair","CMW32GX4M2E3200C16","2133","3200"}, new[] {"Kingston","KF436C17BB/8","2400","2400"}, new[] {"0198","KHX3200C16D4/16GX","2400","2400"}, new[] {"Kingston","KF556C40-16","4800","4800"}, new[] {"Unknown","BL8G36C16U4B.M8FE1","2666","2666"}, new[] {"04EF","TF3D416G3600HC18J","2133","2133"}, new[] {"Unknown","AX4U360038G18A-ST10","2666","2666"}, new[] {"Samsung","M378A1K43EB2-CWE","3200","3200"}, new[] {"00CE00B300000000","M471A1K43DB1-CWE","3200","2666"}, new[] {"SK Hynix","HMA81GU6CJR8N-VK","2666","2666"}, new[] {"Micron Technology","CT16G4DFRA32A.C8FF","3200","3200"}, new[] {"Unknown","","3200","3200"}, new[] {"Patriot","PVS416G320C6","2133","2133"}, new[] {"859B","BL16G32C16U4B.M16FE1","2133","2133"} };
                StringBuilder sb = new StringBuilder();
                foreach (string[] t in c) {
                    // Mhz is the largest of the part-number speed and both reported speeds; with
                    // reported 2133 and 3200 and a part speed of 0, Mhz becomes 3200 while RunMhz
                    // stays 3200.
                    int wmi=int.Parse(t[2]), run=int.Parse(t[3]), part=SpecInfo.PartMhz(t[1]);
                    RamInfo r = new RamInfo{GB=16,Ddr="DDR4",Mhz=Math.Max(part,Math.Max(wmi,run)),RunMhz=run,Maker=SpecInfo.RamMaker(t[0],t[1]),Brand=SpecInfo.RamBrand(t[0],t[1]),Part=t[1]};
                    sb.AppendLine(t[0]+" | "+t[1]+" | WMI "+wmi+"/"+run+" => "+SpecInfo.RamLabel(r)+"  ["+r.Maker+"]");
                }
                // Substring(10) strips the ten-character --ramtest= prefix to get the output path.
                File.WriteAllText(ram.Substring(10), sb.ToString(), Encoding.UTF8);
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
        public static string Api = "https://www.lordetec.co.kr";
    }

    // 테두리 둥근 버튼
    class RoundButton : Button {
        public int Radius = 10;
        public RoundButton() { FlatStyle = FlatStyle.Flat; FlatAppearance.BorderSize = 0; Cursor = Cursors.Hand; }
        protected override void OnResize(EventArgs e) {
            base.OnResize(e);
            // Zero or negative sizes are skipped so no region is built for an empty rectangle.
            if (Width <= 0 || Height <= 0) return;
            // Region clips both drawing and clicks to the rounded shape and is rebuilt on every
            // resize, so a changed Radius shows only after the next resize.
            using (GraphicsPath p = MainForm.Rounded(new Rectangle(0, 0, Width, Height), Radius)) Region = new Region(p);
        }
    }

}
