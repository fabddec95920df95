/*
 * Runs LinkSms operations in turn on one account built from the arguments (register, balance,
 * send, balance, receive, change password, unregister) and prints each result with LastErrorMesg.
 */
using System;
using Business.BusinessObject.短信;
using SMSLib;

namespace Example
{
    /// <summary>
    /// 示例：以调用者的身份依次使用 LinkSms 的各项功能
    /// 参数：帐号 密码 发送方号码 接收号码(以,号分割) 短信内容 新密码
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            ISms sms = new LinkSms();
            SmsAccount account = new SmsAccount { SmsAccountName = args[0], AccountPwd = args[1], CellNumber = args[2] };

            // C# evaluates arguments left to right, so the message printed is the one left by the
            // call on the same line.
            Console.WriteLine("注册帐号：{0} {1}", sms.RegistAccount(account), sms.LastErrorMesg);
            Console.WriteLine("查询余额：{0} {1}", sms.SelSum(account), sms.LastErrorMesg);
            Console.WriteLine("发送短信：{0} {1}", sms.Send(account, args[3], args[4], DateTime.MaxValue), sms.LastErrorMesg);
            Console.WriteLine("查询余额：{0} {1}", sms.SelSum(account), sms.LastErrorMesg);
            Console.WriteLine("接收短信：{0} {1}", sms.Get(account), sms.LastErrorMesg);
            Console.WriteLine("修改密码：{0} {1}", sms.ChangAccountPwd(account, args[5]), sms.LastErrorMesg);
            // The account still holds the old password, so it is updated before unregistering with
            // the new one.
            account.AccountPwd = args[5];
            Console.WriteLine("取消注册：{0} {1}", sms.UnRegistAccount(account), sms.LastErrorMesg);
        }
    }
}
