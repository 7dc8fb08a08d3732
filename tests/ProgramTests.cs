using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using Xunit;

namespace Lordetec.Tests {
    public class ProgramTests {
        const string Pc = "{'Win32_Processor':[{'Name':'Intel(R) Core(TM)  i5-12400F','NumberOfCores':6,'NumberOfLogicalProcessors':12}],"
            + "'Win32_BaseBoard':[{'Manufacturer':'MSI','Product':'PRO B660M-A'}],"
            + "'Win32_VideoController':[{'Name':'Microsoft Basic Display Adapter','AdapterRAM':0}],"
            + "'Win32_PhysicalMemory':[{'Capacity':8589934592,'SMBIOSMemoryType':26,'Speed':3200,'ConfiguredClockSpeed':3200,'Manufacturer':'Samsung','PartNumber':'M378A1K43EB2-CWE'}],"
            + "'MSFT_PhysicalDisk':[{'FriendlyName':'WD Blue SN570 500GB','Size':500107862016,'BusType':17,'MediaType':4}]}";

        [Fact]
        public void DumpWritesTextThenJson() {
            string file = Path.GetTempFileName();
            Run.Program("--dump=" + file, Run.Data(Pc)).WaitForExit();
            string dump = File.ReadAllText(file);
            Assert.StartsWith("[ CPU ]\nIntel(R) Core(TM) i5-12400F  (6코어 / 12스레드)\n\n[ 메인보드 ]\nMSI PRO B660M-A\n\n[ 메모리 ]  총 8GB\n8GB  DDR4  3200MHz  삼성\n\n[ 그래픽카드 ]\n확인 필요\n\n[ SSD ]\nNVMe  WD Blue SN570 500GB  500 GB\n", dump);
            Assert.EndsWith("\n{\"cpu\":\"Intel(R) Core(TM) i5-12400F\",\"board\":\"PRO B660M-A\",\"laptop\":false,\"gpus\":[],"
                + "\"rams\":[{\"gb\":8,\"ddr\":\"DDR4\",\"mhz\":3200,\"maker\":\"삼성\"}],"
                + "\"disks\":[{\"model\":\"WD Blue SN570 500GB\",\"gb\":500.107862016,\"kind\":\"nvme\",\"usb\":false}]}", dump);
        }

        [Fact]
        public void RamTestWritesItsTable() {
            string file = Path.GetTempFileName();
            Run.Program("--ramtest=" + file, "").WaitForExit();
            string[] lines = File.ReadAllLines(file);
            Assert.Equal(18, lines.Length);
            Assert.Equal("04CD | F4-3600C16-8GVKB | WMI 2133/2133 => 16GB  DDR4  3600MHz (지금 2133MHz로 동작 중)  G.SKILL  [외산]", lines[0]);
            Assert.Equal("Corsair | CMW32GX4M2E3200C16 | WMI 2133/3200 => 16GB  DDR4  3200MHz  커세어  [외산]", lines[4]);
            Assert.Equal("Unknown |  | WMI 3200/3200 => 16GB  DDR4  3200MHz  제조사 확인 필요  [확인필요]", lines[15]);
        }

        [Fact]
        public void FailedRunWritesTheLogOnTheDesktop() {
            string desktop = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(desktop);
            string log = Path.Combine(desktop, "언더컴_사양체크_오류.txt");
            // The message box waits for a click, so the process is ended once the log is read.
            using (Process p = Run.Program("--dump=" + Path.Combine(desktop, "no", "x.txt"), "", desktop)) {
                try { Run.Until(() => File.Exists(log) && File.ReadAllText(log).Contains("DirectoryNotFoundException")); }
                finally { if (!p.HasExited) p.Kill(); }
            }
            Assert.Contains("] 실행\n", File.ReadAllText(log));
        }

        [Fact]
        public void FailWithoutADesktopAsksForAPhoto() {
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            string shown = null;
            // Mono's message box keeps its text in msgbox_text; the box is read and closed once it opens.
            Timer t = new Timer { Interval = 50 };
            t.Tick += delegate {
                foreach (Form box in Application.OpenForms)
                    if (box.GetType().Name == "MessageBoxForm") {
                        shown = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
                        t.Stop();
                        box.Close();
                        return;
                    }
            };
            t.Start();
            try { Program.Fail("화면", new Exception("x")); }
            finally { Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", null); }
            Assert.Contains("이 창을 사진으로 찍어 카카오톡으로", shown);
        }

        [Fact]
        public void WindowShowsTheSpecAndWarningsAndCopiesTheText() {
            SpecInfo spec = Run.Collect(Pc);
            using (MainForm f = new MainForm()) {
                f.Show();
                Assert.False(f.copy.Enabled);
                Run.Until(() => f.copy.Enabled);
                Assert.Equal(spec.ToText(), f.text.Text);
                Assert.Contains("그래픽 드라이버가 없어 그래픽카드 모델을 확인하지 못했습니다.", f.notes.Text);
                f.copy.PerformClick();
                Assert.Equal(spec.ToText(), Clipboard.GetText());
                Assert.Contains("복사했습니다", f.status.Text);
            }
        }

        [Fact]
        public void SendButtonPostsThePayloadAndShowsTheAnswer() {
            SpecInfo spec = Run.Collect(Pc);
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Program.Api = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            HttpListener server = new HttpListener();
            server.Prefixes.Add(Program.Api + "/");
            server.Start();
            string got = null;
            server.BeginGetContext(ar => {
                HttpListenerContext c = server.EndGetContext(ar);
                got = c.Request.HttpMethod + " " + c.Request.Url.AbsolutePath + " " + c.Request.ContentType + "\n" + new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
                byte[] answer = Encoding.UTF8.GetBytes("접수번호 7");
                c.Response.OutputStream.Write(answer, 0, answer.Length);
                c.Response.Close();
            }, null);
            using (MainForm f = new MainForm()) {
                f.Show();
                Run.Until(() => f.send.Enabled);
                f.send.PerformClick();
                Run.Until(() => f.send.Enabled);
                Assert.Equal("접수번호 7", f.status.Text);
                Assert.Equal("POST /api/spec application/json; charset=utf-8\n" + new JavaScriptSerializer().Serialize(spec.ToPayload()), got);

                server.Close();
                f.send.PerformClick();
                Run.Until(() => f.send.Enabled);
                Assert.StartsWith("사양 전송에 실패했습니다.", f.status.Text);
            }
        }
    }
}
