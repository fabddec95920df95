// 短信网关 NoteService 的 Web 引用代理，只含 LinkSms 调用的六个方法(SOAP 1.1 document/literal)。
namespace SMSLib.com.belvira.www {
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    
    /// <remarks/>
    [WebServiceBindingAttribute(Name="NoteServiceSoap", Namespace="http://tempuri.org/")]
    public partial class NoteService : SoapHttpClientProtocol {
        
        /// <remarks/>
        public NoteService() {
            // The endpoint is read from the SMSLib_com_belvira_www_NoteService application setting
            // each time a proxy is constructed, so changing that setting's value redirects every
            // proxy created afterwards, as the tests do.
            this.Url = global::SMSLib.Properties.Settings.Default.SMSLib_com_belvira_www_NoteService;
        }
        
        /// <remarks/>
        [SoapDocumentMethodAttribute("http://tempuri.org/Reg", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public int Reg(string name, string pwd) {
            // Invoke looks up this class's method by the given name to read its SOAP attributes,
            // so the string must match the C# method name, and the array must give the arguments
            // in parameter order.
            object[] results = this.Invoke("Reg", new object[] {name, pwd});
            // The wrapped response carries a single result element, which arrives as results[0].
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        [SoapDocumentMethodAttribute("http://tempuri.org/UnReg", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public int UnReg(string name, string pwd) {
            object[] results = this.Invoke("UnReg", new object[] {name, pwd});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        [SoapDocumentMethodAttribute("http://tempuri.org/SelSum", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public int SelSum(string name, string pwd) {
            object[] results = this.Invoke("SelSum", new object[] {name, pwd});
            // The balance and the error codes share this one int; in the tests an unregistered
            // account yields -1 and a wrong password -3 instead of a balance.
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        [SoapDocumentMethodAttribute("http://tempuri.org/UpdPwd", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public int UpdPwd(string name, string pwd, string newPwd) {
            object[] results = this.Invoke("UpdPwd", new object[] {name, pwd, newPwd});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        [SoapDocumentMethodAttribute("http://tempuri.org/Get", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public string Get(string name, string pwd) {
            object[] results = this.Invoke("Get", new object[] {name, pwd});
            // This call returns text instead of a code; the tests expect an empty reply from the
            // gateway to yield a received count of 0.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [SoapDocumentMethodAttribute("http://tempuri.org/Send", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public int Send(string name, string pwd, string mobile, string content, string cell, string sendTime) {
            // The send time travels as a string; the gateway the tests run accepts only an empty
            // value or the yyyyMMddHHmmss form, and answers -6 otherwise.
            object[] results = this.Invoke("Send", new object[] {name, pwd, mobile, content, cell, sendTime});
            return ((int)(results[0]));
        }
    }
}
