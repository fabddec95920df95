// 替身：短信网关 NoteService 在这里无法连接，本程序在本机代替它。
// 用 HttpListener 应答 NoteService 代理的六个 SOAP 调用，帐号只保存在内存中。
// 参数：监听前缀(默认 http://127.0.0.1:8086/)、新帐号的初始余额(默认 100)、回复短信的文件夹(默认 replies)。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace NoteServiceStub
{
    public class Program
    {
        private class Account
        {
            public string Pwd;
            public int Credit;
        }

        private static Dictionary<string, Account> accounts = new Dictionary<string, Account>();

        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8086/";
            int credit = args.Length > 1 ? int.Parse(args[1]) : 100;
            string replies = args.Length > 2 ? args[2] : "replies";

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("短信网关替身在 {0} 监听", prefix);

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                XmlDocument request = new XmlDocument();
                request.Load(context.Request.InputStream);
                XmlNode call = request.SelectSingleNode("//*[local-name()='Body']/*");

                string result = Answer(call, credit, replies);

                byte[] body = Encoding.UTF8.GetBytes(string.Format(
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
                    "<{0}Response xmlns=\"http://tempuri.org/\"><{0}Result>{1}</{0}Result></{0}Response></soap:Body></soap:Envelope>",
                    call.LocalName, SecurityElement.Escape(result)));
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// 取调用的一个参数，没有时为空串
        /// </summary>
        private static string Arg(XmlNode call, string name)
        {
            XmlNode node = call.SelectSingleNode("*[local-name()='" + name + "']");
            return node == null ? string.Empty : node.InnerText;
        }

        private static string Answer(XmlNode call, int credit, string replies)
        {
            string method = call.LocalName;
            string name = Arg(call, "name");
            string pwd = Arg(call, "pwd");
            Account account;
            bool known = accounts.TryGetValue(name, out account);

            if (method == "Reg")
            {
                if (name == "" || pwd == "")
                {
                    return "-2";
                }
                if (known)
                {
                    return account.Pwd == pwd ? "-1" : "-3";
                }
                accounts[name] = new Account { Pwd = pwd, Credit = credit };
                return "0";
            }

            if (!known)
            {
                return "-1";
            }
            if (account.Pwd != pwd)
            {
                return "-3";
            }

            switch (method)
            {
                case "UpdPwd":
                    account.Pwd = Arg(call, "newPwd");
                    return "0";
                case "UnReg":
                    accounts.Remove(name);
                    return "0";
                case "SelSum":
                    return account.Credit.ToString();
                case "Get":
                    string file = Path.Combine(replies, name + ".txt");
                    if (!File.Exists(file))
                    {
                        return "";
                    }
                    string received = string.Join("|", File.ReadAllLines(file));
                    File.Delete(file);
                    return received;
                case "Send":
                    string mobile = Arg(call, "mobile");
                    string content = Arg(call, "content");
                    string sendTime = Arg(call, "sendTime");
                    DateTime at;
                    if (!Regex.IsMatch(mobile, @"^1\d{10}$"))
                    {
                        return "-4";
                    }
                    if (sendTime != "" && !DateTime.TryParseExact(sendTime, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out at))
                    {
                        return "-6";
                    }
                    int cost = (content.Length + 61) / 62;
                    if (account.Credit < cost)
                    {
                        return "-5";
                    }
                    account.Credit -= cost;
                    Console.WriteLine("{0} 发送给 {1}({2})：{3}", name, mobile, sendTime == "" ? "立即" : sendTime, content);
                    return "0";
            }
            return "-2";
        }
    }
}
