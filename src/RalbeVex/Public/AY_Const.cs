/*
 * Holds compile-time constants: endpoint addresses formed by appending a path segment to one base
 * address, an integer version, and category name strings.
 */
namespace RalbeVex.Public {
	public class AY_Const {

		//服務器的基本网址
        public const string baseUrl = "https://service.example";
        /// <summary>
        /// C# const values are compiled into each caller, so changing this or any address requires
        /// rebuilding the code that uses it.
        /// </summary>
        public const int ver = 100;

		//日志网址
		public const string logUrl = baseUrl + "/lg/";


		//主题推荐网址
		public const string activeUrl = baseUrl + "/a/";

		//facebook类
		public const string fbUrl = baseUrl + "/fb2/";

		//links
		public const string linkUrl = baseUrl + "/l/";

		//兑换码
		public const string redeemUrl = baseUrl + "/r/";

		//loadshare
		public const string shareUrl = baseUrl + "/s/";

		//sys类别
		public const string CATEG_SYS = "sys";

		//app-recorder
		public const string CATEG_APP_RECORDER = "apprecorder";

		//app-cfg
		public const string CATEG_CFG = "appcfg";

		// app-params
		public const string CATEG_APP_PARAMS = "appparams";

	}
}
