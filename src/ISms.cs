using System;
using Business.BusinessObject.短信;

namespace SMSLib
{
    /// <summary>
    /// 短信提供商接口
    /// </summary>
    public interface ISms
    {
        /// <summary>
        /// 最后一次操作的错误信息
        /// </summary>
        string LastErrorMesg { get; }

        /// <summary>
        /// 短信提供商名称
        /// </summary>
        string SmsProvider { get; }

        /// <summary>
        /// 注册短信帐号
        /// </summary>
        bool RegistAccount(SmsAccount account);

        /// <summary>
        /// 发送短信，sendTime为DateTime.MaxValue时立即发送
        /// </summary>
        bool Send(SmsAccount account, string mobiles, string sendContent, DateTime sendTime);

        /// <summary>
        /// 得到新接收短信，返回接收到的短信数
        /// </summary>
        Int32 Get(SmsAccount account);

        /// <summary>
        /// 查询余额
        /// </summary>
        Int32 SelSum(SmsAccount account);

        /// <summary>
        /// 取消帐号注册
        /// </summary>
        bool UnRegistAccount(SmsAccount account);

        /// <summary>
        /// 修改帐户密码
        /// </summary>
        bool ChangAccountPwd(SmsAccount account, string newPwd);

        /// <summary>
        /// 卡充值
        /// </summary>
        bool UpdateMoney(SmsAccount account, string cardNo, string cardPwd, decimal money);
    }
}
