namespace Business.BusinessObject.短信
{
    /// <summary>
    /// 短信帐号
    /// </summary>
    public class SmsAccount
    {
        /// <summary>
        /// 帐号名
        /// </summary>
        public string SmsAccountName { get; set; }

        /// <summary>
        /// 帐号密码
        /// </summary>
        public string AccountPwd { get; set; }

        /// <summary>
        /// 发送方号码
        /// </summary>
        public string CellNumber { get; set; }
    }
}
