/*
 * Writes one row per outgoing SMS attempt into the SmsSendLog table through SmsDb.Execute. Callers
 * obtain instances only through NewSmsSendLog.
 */
using System.Collections.Generic;

namespace Business.BusinessObject.短信
{
    /// <summary>
    /// 短信发送日志
    /// </summary>
    public class SmsSendLog
    {
        /// <summary>
        /// Being private, this blocks direct construction.
        /// </summary>
        private SmsSendLog()
        {
        }

        /// <summary>
        /// 新建发送日志
        /// </summary>
        public static SmsSendLog NewSmsSendLog()
        {
            return new SmsSendLog();
        }

        /// <summary>
        /// 写入一条发送日志
        /// </summary>
        /// <param name="account">发送的短信帐号</param>
        /// <param name="mobiles">接收短信的号码</param>
        /// <param name="content">短信内容</param>
        /// <param name="sendCount">计费条数</param>
        /// <param name="isSuccess">是否发送成功</param>
        /// <param name="message">发送结果信息</param>
        public void AddNewLog(SmsAccount account, List<string> mobiles, string content, int sendCount, bool isSuccess, string message)
        {
            // Only the account name is stored, and the recipient list becomes one comma-joined
            // column, so ["138","139"] is saved as "138,139". A null account or mobiles list
            // throws before any insert runs.
            SmsDb.Execute("INSERT INTO SmsSendLog (AccountName, Mobiles, Content, SendCount, IsSuccess, Message) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                          account.SmsAccountName, string.Join(",", mobiles.ToArray()), content, sendCount, isSuccess, message);
        }
    }
}
