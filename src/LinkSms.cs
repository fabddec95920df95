/*
 * Wraps a NoteService client behind the ISms account and messaging operations: registering and
 * unregistering, changing the password, sending, fetching received messages and querying the
 * balance. The account operations first clear _lastErrorMesg. They then call one NoteService
 * method with the account name and password, and map the returned numeric or string status to a
 * bool or count plus a readable message in that field. The public Send splits the recipient list
 * and calls the private Send once per number. It retries on network errors signalled through the
 * shared _IsNetErr flag and writes each outcome to SmsSendLog. Get parses the returned text into
 * SmsReceive records.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Business.BusinessObject.短信;
using SMSLib.com.belvira.www;

namespace SMSLib
{
    public class LinkSms : ISms
    {
        /// <summary>
        /// One client per LinkSms instance, reused by every call that reaches the service.
        /// </summary>
        private NoteService LinkWs = new NoteService();
        /// <summary>
        /// Holds the message of the most recent call, since each account operation resets it on
        /// entry, so read LastErrorMesg right after the call whose outcome matters. After a
        /// successful send it holds a success text rather than an empty string.
        /// </summary>
        private string _lastErrorMesg = string.Empty;
        /// <summary>
        /// Characters per billed message segment; the public Send divides the content length by it,
        /// rounding up, to get the segment count logged per recipient.
        /// </summary>
        private int MaxCharNumber = 62;
        /// <summary>
        /// Set by the private Send only when the service call threw WebException, and cleared at
        /// its start; the public Send's retry loop reads it to decide whether to try the same
        /// number again.
        /// </summary>
        private bool _IsNetErr = false;
        public string LastErrorMesg
        {
            get
            {
                return _lastErrorMesg;
            }
        }

        public string SmsProvider
        {
            get { return "LinkSMS"; }
        }

        /// <summary>
        /// 注册短信帐号
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
        public bool RegistAccount(SmsAccount account)
        {
            _lastErrorMesg = string.Empty;

            try
            {
                if (account == null)
                {
                    _lastErrorMesg = "没有要注册的短信帐号信息";
                    return false;
                }

                // Reg returns 0 on success and -1 to -3 for the cases below; any other value falls
                // through to the unknown-error message.
                int flag = LinkWs.Reg(account.SmsAccountName, account.AccountPwd);

                _lastErrorMesg = "";
                if (flag == 0)
                {
                    return true;
                }
                else if (flag == -1)
                {
                    // An already registered account still counts as success, but the message stays
                    // set so callers can tell it apart from a fresh registration.
                    _lastErrorMesg = "帐号已经注册！";
                    return true;
                }
                else if (flag == -2)
                {
                    _lastErrorMesg = "其他错误！";
                    return false;
                }
                else if (flag == -3)
                {
                    _lastErrorMesg = "帐号密码不匹配！";
                    return false;
                }

                _lastErrorMesg = "未知错误！";
                return false;
            }
            catch (System.Net.WebException netE)
            {
                // Only WebException is caught here; other exceptions from the client reach the
                // caller.
                _lastErrorMesg = "网络错误，无法连接到服务器！" + netE.Message;

                return false;
            }
        }

        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="account"></param>
        /// <param name="mobiles">接收短信的号码，以,号分割</param>
        /// <param name="sendContent"></param>
        /// <param name="sendTime"></param>
        /// <returns></returns>
        public bool Send(SmsAccount account, string mobiles, string sendContent, DateTime sendTime)
        {
            _lastErrorMesg = string.Empty;

            if (account == null)
            {
                _lastErrorMesg = "没有短信帐户信息";
                return false;
            }

            try
            {
                // A null mobiles throws here, and the outer catch turns that into false with the
                // exception text.
                mobiles = mobiles.Trim();
                if (string.IsNullOrEmpty(mobiles))
                {
                    _lastErrorMesg = "没有要发送的手机号码!";
                    return false;
                }

                //手机号码列表
                string[] mobileArray = mobiles.Replace(';', ',').Replace('，', ',').Split(",".ToCharArray());
                // Separators ';' and full-width '，' were turned into ',' before splitting, so
                // "a,b;c" gives three numbers. mobileList starts as a copy of all of them, and
                // numbers are removed as they succeed, so whatever remains at the end was not
                // sent.
                List<string> mobileList = new List<string>(mobileArray.Length);
                foreach (string v in mobileArray)
                {
                    mobileList.Add(v);
                }

                // DateTime.MaxValue means send immediately. Any other time must still lie after
                // local DateTime.Now, or the whole batch is logged as failed with zero segments
                // and nothing is sent.
                if (sendTime != DateTime.MaxValue)
                {
                    if (DateTime.Now > sendTime)
                    {
                        _lastErrorMesg = string.Format("发送日期【{0}】已过期，时间不正确!", sendTime);

                        SmsSendLog failLog = SmsSendLog.NewSmsSendLog();
                        failLog.AddNewLog(account, mobileList, sendContent, 0, false, _lastErrorMesg);

                        return false;
                    }
                }

                List<string> mobileCancels = new List<string>();

                string content = sendContent.Trim();
                // The trimmed content must be longer than three characters: a 3-character text is
                // refused, a 4-character one goes on.
                if (content.Length <= 3)
                {
                    _lastErrorMesg = "发送的短信内容小于3个字,不能发送!";

                    SmsSendLog failLog = SmsSendLog.NewSmsSendLog();
                    failLog.AddNewLog(account, mobileList, sendContent, 0, false, _lastErrorMesg);

                    return false;
                }

                // returnFlag holds the inverse of success (true means the last number failed),
                // which is why it is negated when set and again on return.
                bool returnFlag = false;
                bool isAbort = false;

                // Ceiling of length / MaxCharNumber: 130 characters give 130 / 62 = 2 with
                // remainder 6, so 3 segments, while exactly 124 gives 2.
                int contentSize = content.Length / MaxCharNumber;
                if (content.Length % MaxCharNumber > 0)
                {
                    contentSize++;
                }

                int countSend = 0;

                foreach (string mobile in mobileArray)
                {
                    //每个号码尝试5次后发送,以免偶然的网络错误
                    int reTryCount = 5;

                    // Up to five attempts per number. Only a network error (_IsNetErr) triggers
                    // another try after a one-second pause, and any status code from the service
                    // ends the loop at once.
                    while (reTryCount-- > 0)
                    {
                        returnFlag = !Send(account, mobile, content, sendTime, out isAbort);
                        if (!_IsNetErr)
                        {
                            break;
                        }

                        Thread.Sleep(TimeSpan.FromSeconds(1));
                    }

                    // On success the number is removed from mobileList so the summary failure log
                    // below does not report it again.
                    if (!returnFlag)
                    {
                        countSend += contentSize;
                        if (mobileList.Contains(mobile))
                        {
                            mobileList.Remove(mobile);
                        }
                        mobileCancels.Add(mobile);
                    }

                    // Every attempted number gets its own log entry with contentSize segments and
                    // the message from its last attempt, whether it succeeded or failed.
                    SmsSendLog slog = SmsSendLog.NewSmsSendLog();
                    slog.AddNewLog(account, new List<string>() { mobile },
                                   content, contentSize, !returnFlag, this._lastErrorMesg);

                    // isAbort marks account-wide failures (unregistered, wrong password, no
                    // balance, bad schedule time, network error after the retries), so the
                    // remaining numbers are skipped. A per-number failure such as a bad number
                    // lets the loop continue.
                    if (isAbort) 
                    {
                        break;
                    }
                }

                // Numbers still in mobileList either failed or were never tried because of an
                // abort. They are logged together with zero segments and the last message, and the
                // overall result becomes false even if the last number succeeded.
                if (mobileList.Count > 0)
                {
                    returnFlag = true; //有号码未能发送，整个发送不算成功
                    SmsSendLog failLog = SmsSendLog.NewSmsSendLog();
                    failLog.AddNewLog(account, mobileList, sendContent, 0, false,
                        string.Format("发送中出现错误,部分号码未能发送,最后错误:{0}", this._lastErrorMesg));

                    mobileList.Clear();
                }

                return !returnFlag;
            }
            catch (Exception ex)
            {
                // Any exception, including null arguments or a logging failure, ends the send with
                // false and the exception text.
                _lastErrorMesg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="mobile"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        private bool Send(SmsAccount account, string mobile, string content, DateTime sendtime, out bool isAbort)
        {
            isAbort = false;
            _lastErrorMesg = string.Empty;
            _IsNetErr = false;

            try
            {
                // The schedule is sent as an empty string for immediate delivery, or as a 14-digit
                // yyyyMMddHHmmss local time; account.CellNumber goes along with the credentials.
                int flag = LinkWs.Send(account.SmsAccountName, account.AccountPwd, mobile,
                                       content, account.CellNumber,
                                       sendtime == DateTime.MaxValue ? string.Empty : sendtime.ToString("yyyyMMddHHmmss") 
                                       );

                // 返回发送和扣点结果0为成功，负数不成功 
                // 发送 -4：手机号码不正确；-1：账号未注册；-2：未知原因；-3：账号密码不匹配；-5：余额不足；
                // 定时发送：-6：定时发送时间不是有效时间格式
                if (flag == 0)
                {
                    _lastErrorMesg = "发送成功";
                    return true;
                }
                else if (flag == -1)
                {
                    isAbort = true;
                    _lastErrorMesg = "帐号未注册！";
                    return false;
                }
                else if (flag == -2)
                {
                    _lastErrorMesg = "其他错误！";
                    return false;
                }
                else if (flag == -3)
                {
                    isAbort = true;
                    _lastErrorMesg = "帐号密码不匹配！";
                    return false;
                }
                else if (flag == -4)
                {
                    // -4 concerns only this number, so isAbort stays false and the caller moves on
                    // to the next number.
                    _lastErrorMesg = string.Format("手机号码【{0}】不正确！",mobile);
                    return false;
                }
                else if (flag == -5)
                {
                    isAbort = true;
                    _lastErrorMesg = "余额不足！";
                    return false;
                }
                else if (flag == -6) 
                {
                    isAbort = true;
                    _lastErrorMesg = string.Format("定时发送时间【{0}】不是有效时间！", sendtime);
                    return false;
                }

                _lastErrorMesg = "未知错误！";
                return false;
            }
            catch (System.Net.WebException netE)
            {
                // A network error sets both flags: the caller retries while _IsNetErr is set, and
                // if the last retry still fails the abort stops the whole batch.
                isAbort = true;
                _IsNetErr = true;
                _lastErrorMesg = "网络错误，无法连接到服务器！" + netE.Message;
                return false;
            }
        }

        /// <summary>
        /// 得到新接收短信
        /// </summary>
        /// <returns></returns>
        public Int32 Get(SmsAccount account)
        {
            _lastErrorMesg = string.Empty;

            if (account == null)
            {
                _lastErrorMesg = "帐号为空";
                return 0;
            }

            try
            {
                // Get answers with text rather than a number: empty means no new messages, "-1" to
                // "-3" are errors, and anything else is message data.
                string msg = LinkWs.Get(account.SmsAccountName, account.AccountPwd);
                if (msg == "")
                {
                    return 0;//没有
                }
                else if (msg == "-1")
                {
                    _lastErrorMesg = "帐号未注册！";
                    return 0;
                }
                else if (msg == "-2")
                {
                    _lastErrorMesg = "其他错误！";
                    return 0;
                }
                else if (msg == "-3")
                {
                    _lastErrorMesg = "帐号密码不匹配！";
                    return 0;
                }

                //修改包含||的手机号错误
                msg = msg.Replace("||","|");

                // Records are separated by '|' with empty entries dropped, and fields by '#'. A
                // record with at least four fields is stored through SmsReceive, and fields past
                // the fourth are ignored. For example, "a#b#c#d|e#f" stores one record and returns
                // 1.
                string[] messages = msg.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                int count = 0;
                for (int i = 0; i < messages.Length; i++)
                {
                    if (messages[i].Trim() != "")
                    {
                        string[] fields = messages[i].Split("#".ToCharArray());
                        if (fields.Length > 3)
                        {
                            SmsReceive sr = SmsReceive.NewSmsReceive();
                            sr.AddNewLog(account, fields[0], fields[1], fields[2], fields[3]);
                            count++;
                        }
                    }

                }

                return count;//接收到的短信数
            }
            catch (Exception ex)
            {
                // Unlike most of the other account calls, every exception is caught here and
                // reported as zero messages.
                _lastErrorMesg = ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// 查询余额
        /// </summary>
        /// <returns></returns>
        public Int32 SelSum(SmsAccount account)
        {
            _lastErrorMesg = string.Empty;

            try
            {
                if (account == null)
                {
                    _lastErrorMesg = "没有相应的短信帐号信息，请先注册短信帐号!";
                    // Negative results double as error codes: the service's -1 to -3 pass through
                    // unchanged. This method adds -98 for a missing account, -99 for an
                    // unrecognised code and -100 for a network error.
                    return -98;
                }

                int flag = LinkWs.SelSum(account.SmsAccountName, account.AccountPwd);

                // Any non-negative value is the balance itself and leaves the message empty.
                if (flag >= 0)//余额
                {
                    return flag;
                }
                else if (flag == -1)
                {
                    _lastErrorMesg = "帐号未注册！";
                    return flag;
                }
                else if (flag == -2)
                {
                    _lastErrorMesg = "其他错误！";
                    return flag;
                }
                else if (flag == -3)
                {
                    _lastErrorMesg = "帐号密码不匹配！";
                    return flag;
                }

                _lastErrorMesg = "未知错误！";
                return -99;
            }
            catch (System.Net.WebException netE)
            {
                _lastErrorMesg = "网络错误，无法连接到服务器！" + netE.Message;
                return -100;
            }
        }

        /// <summary>
        /// 取消帐号注册
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
        public bool UnRegistAccount(SmsAccount account)
        {
            _lastErrorMesg = string.Empty;

            try
            {
                // UnReg uses the same 0 to -3 codes as Reg, but here -1 means the account is not
                // registered and counts as failure.
                int flag = LinkWs.UnReg(account.SmsAccountName, account.AccountPwd);
                if (flag == 0)
                {
                    return true;
                }
                else if (flag == -1)
                {
                    _lastErrorMesg = "帐号未注册！";
                    return false;
                }
                else if (flag == -2)
                {
                    _lastErrorMesg = "其他错误！";
                    return false;
                }
                else if (flag == -3)
                {
                    _lastErrorMesg = "帐号密码不匹配！";
                    return false;
                }

                _lastErrorMesg = "未知错误！";
                return false;
            }
            catch (System.Net.WebException netE)
            {
                _lastErrorMesg = "网络错误，无法连接到服务器！" + netE.Message;

                return false;
            }
        }

        /// <summary>
        /// 修改帐户密码
        /// </summary>
        /// <param name="account"></param>
        /// <param name="newPwd"></param>
        /// <returns></returns>
        public bool ChangAccountPwd(SmsAccount account, string newPwd)
        {
            _lastErrorMesg = string.Empty;

            if (account == null)
            {
                _lastErrorMesg = "短信帐号为空!";
                return false;
            }

            try
            {
                // Only the new password is trimmed; the current one is sent as stored in
                // account.AccountPwd, and the account object itself is not changed here.
                int flag = LinkWs.UpdPwd(account.SmsAccountName, account.AccountPwd, newPwd.Trim());
                if (flag == 0)
                {
                    return true;
                }
                else if (flag == -1)
                {
                    _lastErrorMesg = "帐号未注册！";
                    return false;
                }
                else if (flag == -2)
                {
                    _lastErrorMesg = "其他错误！";
                    return false;
                }
                else if (flag == -3)
                {
                    _lastErrorMesg = "帐号密码不匹配！";
                    return false;
                }

                _lastErrorMesg = "未知错误！";
                return false;
            }
            catch (System.Net.WebException netE)
            {
                _lastErrorMesg = "网络错误，无法连接到服务器！" + netE.Message;

                return false;
            }
        }

        /// <summary>
        /// 卡充值
        /// </summary>
        /// <param name="account"></param>
        /// <param name="cardNo"></param>
        /// <param name="cardPwd"></param>
        /// <param name="money"></param>
        /// <returns></returns>
        public bool UpdateMoney(SmsAccount account, string cardNo, string cardPwd, decimal money)
        {
            return true;
        }

    }
}
