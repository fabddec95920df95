namespace Business.BusinessObject.短信
{
    /// <summary>
    /// 接收的短信
    /// </summary>
    public class SmsReceive
    {
        private SmsReceive()
        {
        }

        /// <summary>
        /// 新建接收短信记录
        /// </summary>
        public static SmsReceive NewSmsReceive()
        {
            return new SmsReceive();
        }

        /// <summary>
        /// 写入一条接收的短信
        /// </summary>
        /// <param name="account">接收的短信帐号</param>
        /// <param name="mobile">发送方手机号码</param>
        /// <param name="content">短信内容</param>
        /// <param name="receiveTime">网关给出的接收时间</param>
        /// <param name="cellNumber">接收的号码</param>
        public void AddNewLog(SmsAccount account, string mobile, string content, string receiveTime, string cellNumber)
        {
            SmsDb.Execute("INSERT INTO SmsReceive (AccountName, Mobile, Content, ReceiveTime, CellNumber) VALUES (@p0, @p1, @p2, @p3, @p4)",
                          account.SmsAccountName, mobile, content, receiveTime, cellNumber);
        }
    }
}
