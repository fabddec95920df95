/*
 * Exercises LinkSms against the Business PostgreSQL database and NoteServiceStub. The static
 * constructor copies the gateway address into the settings object, then starts the stub at that
 * address on a background thread. Each test uses freshly named accounts, so tests share the
 * gateway's in-memory accounts and the tables without clashing, and checks return values,
 * LastErrorMesg and, through Rows, logged rows.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Threading;
using Business.BusinessObject.短信;
using Npgsql;
using SMSLib.com.belvira.www;
using Xunit;

namespace SMSLib.Tests
{
    public class LinkSmsTests
    {
        /// <summary>
        /// The gateway's Get reads &lt;account name&gt;.txt from this folder and deletes it, so
        /// replies stay apart by account name.
        /// </summary>
        private static readonly string Replies = Path.Combine(Path.GetTempPath(), "sms-replies");

        static LinkSmsTests()
        {
            // Mono的设置提供程序按入口程序集找.config，测试宿主中没有入口程序集，读不到测试的App.config；
            // 这里不经提供程序，把App.config中的网关地址直接放进设置
            ClientSettingsSection section = (ClientSettingsSection)ConfigurationManager.GetSection("applicationSettings/SMSLib.Properties.Settings");
            string url = section.Settings.Get("SMSLib_com_belvira_www_NoteService").Value.ValueXml.InnerText;
            ApplicationSettingsBase settings = (ApplicationSettingsBase)typeof(LinkSms).Assembly.GetType("SMSLib.Properties.Settings").GetProperty("Default").GetValue(null, null);
            SettingsPropertyValue value = new SettingsPropertyValue(settings.Properties["SMSLib_com_belvira_www_NoteService"]);
            value.PropertyValue = url;
            // A value already in PropertyValues is returned without asking the provider, so
            // proxies built later, including the probe below, get this URL; it must be added
            // before the first NoteService is created.
            settings.PropertyValues.Add(value);

            // 在该地址的端口上启动短信网关替身，新帐号余额100
            string[] args = { new Uri(url).GetLeftPart(UriPartial.Authority) + "/", "100", Replies };
            Directory.CreateDirectory(Replies);
            // The gateway's Main loops forever, so it runs on a background thread that does not
            // keep the process alive; its prefix is the URL's scheme, host and port plus the slash
            // HttpListener requires.
            Thread gateway = new Thread(() => NoteServiceStub.Program.Main(args));
            gateway.IsBackground = true;
            gateway.Start();

            // Waits up to 50 × 100 ms: any SOAP reply, even -1 for the empty unknown account, ends
            // the loop, while a WebException means nothing listens yet.
            for (int i = 0; i < 50; i++)
            {
                try
                {
                    new NoteService().SelSum("", "");
                    break;
                }
                catch (WebException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        private static SmsAccount NewAccount()
        {
            // A GUID in N form makes each name unique; cell 1065 matches the reply lines written
            // below.
            return new SmsAccount { SmsAccountName = "t" + Guid.NewGuid().ToString("N"), AccountPwd = "pwd", CellNumber = "1065" };
        }

        private static SmsAccount Registered()
        {
            SmsAccount account = NewAccount();
            Assert.True(new LinkSms().RegistAccount(account));
            return account;
        }

        /// <summary>
        /// 该帐号在表中符合条件的行数，values依次为参数@p0、@p1……
        /// </summary>
        private static long Rows(SmsAccount account, string table, string where, params object[] values)
        {
            // Only values are parameters; table and condition are pasted in, e.g. Rows(a,
            // "SmsReceive", "CellNumber = @p0", "1065") runs SELECT count(*) FROM SmsReceive WHERE
            // AccountName = @a AND CellNumber = @p0.
            using (NpgsqlConnection conn = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["Business"].ConnectionString))
            using (NpgsqlCommand cmd = new NpgsqlCommand("SELECT count(*) FROM " + table + " WHERE AccountName = @a AND " + where, conn))
            {
                cmd.Parameters.AddWithValue("a", account.SmsAccountName);
                for (int i = 0; i < values.Length; i++)
                {
                    cmd.Parameters.AddWithValue("p" + i, values[i]);
                }
                conn.Open();
                return (long)cmd.ExecuteScalar();
            }
        }

        [Fact]
        public void SendRefusesPastTimeAndShortContentBeforeTheGateway()
        {
            ISms sms = new LinkSms();
            SmsAccount account = NewAccount();

            // The account is never registered, so both rejections come from LinkSms itself, each
            // still logged as one failed SmsSendLog row.
            Assert.False(sms.Send(account, "13800000001", "过期的定时短信", DateTime.Now.AddMinutes(-1)));
            Assert.Contains("已过期，时间不正确!", sms.LastErrorMesg);
            Assert.Equal(1, Rows(account, "SmsSendLog", "NOT IsSuccess AND Message = @p0", sms.LastErrorMesg));

            // " 你好 " has four characters but two without spaces, so the rejection shows spaces are
            // not counted.
            Assert.False(sms.Send(account, "13800000001", " 你好 ", DateTime.MaxValue));
            Assert.Equal("发送的短信内容小于3个字,不能发送!", sms.LastErrorMesg);
            Assert.Equal(1, Rows(account, "SmsSendLog", "NOT IsSuccess AND Message = @p0", sms.LastErrorMesg));
        }

        [Fact]
        public void RegistAccount()
        {
            ISms sms = new LinkSms();
            SmsAccount account = NewAccount();

            Assert.True(sms.RegistAccount(account));
            Assert.Equal("", sms.LastErrorMesg);
            // Re-registering with the same password gets -1 from the gateway, expected as success
            // with a notice; a different password gets -3, an empty name -2.
            Assert.True(sms.RegistAccount(account));
            Assert.Equal("帐号已经注册！", sms.LastErrorMesg);

            account.AccountPwd = "other";
            Assert.False(sms.RegistAccount(account));
            Assert.Equal("帐号密码不匹配！", sms.LastErrorMesg);

            account.SmsAccountName = "";
            Assert.False(sms.RegistAccount(account));
            Assert.Equal("其他错误！", sms.LastErrorMesg);
        }

        [Fact]
        public void SendToSeveralNumbersNowAndLater()
        {
            ISms sms = new LinkSms();
            SmsAccount account = Registered();

            // 70个字按62字一条计为2条
            Assert.True(sms.Send(account, "13800000001，13800000002", new string('短', 70), DateTime.MaxValue));
            Assert.Equal(2, Rows(account, "SmsSendLog", "IsSuccess AND SendCount = 2 AND Mobiles IN (@p0, @p1)", "13800000001", "13800000002"));
            Assert.Equal(96, sms.SelSum(account));

            // Seven characters cost 1, deducted at submission even for a scheduled send: 96 - 1 =
            // 95.
            Assert.True(sms.Send(account, "13800000003", "明天发送的短信", DateTime.Now.AddDays(1)));
            Assert.Equal(95, sms.SelSum(account));
        }

        [Fact]
        public void SendLogsBadNumbersAndStopsWhenCreditRunsOut()
        {
            ISms sms = new LinkSms();
            SmsAccount account = Registered();

            // "12345" fails the gateway's 11-digit check with -4 while each good number costs 1,
            // leaving 98.
            Assert.False(sms.Send(account, "13800000001,12345,13800000002", "一条普通的短信", DateTime.MaxValue));
            Assert.Equal(1, Rows(account, "SmsSendLog", "NOT IsSuccess AND Mobiles = @p0 AND Message = @p1", "12345", "手机号码【12345】不正确！"));
            Assert.Equal(1, Rows(account, "SmsSendLog", "NOT IsSuccess AND Mobiles = @p0 AND Message LIKE @p1", "12345", "发送中出现错误,部分号码未能发送%"));
            Assert.Equal(98, sms.SelSum(account));

            // 6138 characters cost 99 per number, above the 98 left, so the gateway answers -5.
            Assert.False(sms.Send(account, "13800000001,13800000002", new string('长', 62 * 99), DateTime.MaxValue));
            Assert.Equal("余额不足！", sms.LastErrorMesg);
            Assert.Equal(1, Rows(account, "SmsSendLog", "Message = @p0", "余额不足！"));
            Assert.Equal(1, Rows(account, "SmsSendLog", "Mobiles = @p0 AND Message LIKE @p1", "13800000001,13800000002", "%余额不足！"));
        }

        [Fact]
        public void GetSavesReceivedSms()
        {
            ISms sms = new LinkSms();
            SmsAccount account = Registered();
            // Lines are mobile#content#time#cell; the gateway joins them with |, and a count of 2
            // means the empty line is skipped.
            File.WriteAllLines(Path.Combine(Replies, account.SmsAccountName + ".txt"), new string[] {
                "13800000001#收到#2026-12-13 10:00:00#1065", "", "13800000002#好的#2026-12-13 10:01:00#1065" });

            Assert.Equal(2, sms.Get(account));
            Assert.Equal(2, Rows(account, "SmsReceive", "CellNumber = @p0", "1065"));
            Assert.Equal(1, Rows(account, "SmsReceive", "Mobile = @p0 AND Content = @p1 AND ReceiveTime = @p2", "13800000002", "好的", "2026-12-13 10:01:00"));

            // The first Get deleted the file, so this one finds nothing: 0 and no error.
            Assert.Equal(0, sms.Get(account));
            Assert.Equal("", sms.LastErrorMesg);
        }

        [Fact]
        public void SelSum()
        {
            ISms sms = new LinkSms();

            Assert.Equal(100, sms.SelSum(Registered()));
            Assert.Equal(-1, sms.SelSum(NewAccount()));
            Assert.Equal("帐号未注册！", sms.LastErrorMesg);
        }

        [Fact]
        public void ChangAccountPwd()
        {
            ISms sms = new LinkSms();
            SmsAccount account = Registered();

            // The old password now gets -3 and "newpwd" works, so the new password is expected
            // stored without its spaces.
            Assert.True(sms.ChangAccountPwd(account, " newpwd "));
            Assert.Equal(-3, sms.SelSum(account));
            account.AccountPwd = "newpwd";
            Assert.Equal(100, sms.SelSum(account));
        }

        [Fact]
        public void UnRegistAccount()
        {
            ISms sms = new LinkSms();
            SmsAccount account = Registered();

            Assert.True(sms.UnRegistAccount(account));
            Assert.Equal(-1, sms.SelSum(account));
        }
    }
}
