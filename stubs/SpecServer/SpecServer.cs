// Stand-in for the seller's server (Program.Api). `mono SpecServer.exe PORT` listens on
// http://127.0.0.1:PORT/ only, takes POST /api/spec, saves each body as received/N.json under
// the working folder and answers with the receipt number N and the CPU and total RAM it read.
// Other paths answer 404, a body that is not the spec's JSON 400.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace SpecServer {
    static class Program {
        static void Main(string[] args) {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Directory.CreateDirectory("received");
            Console.WriteLine("http://127.0.0.1:" + args[0] + "/api/spec");
            while (true) {
                HttpListenerContext c = listener.GetContext();
                int code = 200;
                string answer;
                if (c.Request.HttpMethod != "POST" || c.Request.Url.AbsolutePath != "/api/spec") { code = 404; answer = "없는 주소입니다."; }
                else {
                    string body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    object cpu;
                    double ram = 0;
                    try {
                        Dictionary<string, object> spec = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(body);
                        cpu = spec["cpu"];
                        foreach (Dictionary<string, object> r in (object[])spec["rams"]) ram += Convert.ToDouble(r["gb"]);
                    } catch (Exception) { cpu = null; }
                    if (cpu == null) { code = 400; answer = "사양 JSON이 아닙니다."; }
                    else {
                        int n = Directory.GetFiles("received", "*.json").Length + 1;
                        File.WriteAllText(Path.Combine("received", n + ".json"), body);
                        answer = "접수되었습니다. 접수번호 " + n + " (CPU " + cpu + ", RAM 총 " + ram + "GB)";
                        Console.WriteLine(answer);
                    }
                }
                byte[] b = Encoding.UTF8.GetBytes(answer);
                c.Response.StatusCode = code;
                c.Response.ContentType = "text/plain; charset=utf-8";
                c.Response.OutputStream.Write(b, 0, b.Length);
                c.Response.Close();
            }
        }
    }
}
