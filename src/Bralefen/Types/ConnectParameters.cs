namespace Bralefen.Types
{
	using System.Net;
    using System;
    
#if UNITY_3D
	using UnityEngine;
#else    
#endif

    public class ConnectParameters
    {
        public ConnectParameters()
        {
            userName                = string.Empty;
            password                = string.Empty;
            initialGameName         = string.Empty;
            checkKey                = 0U;
            reconnectDelay          = 0U;
            reconnectMaxTries       = 0U;
            userDomain              = WebDomainType.UNDEFINED;
            ipEndpoint              = null;
            userClientKey           = new UserClientKey();
        }

        public ConnectParameters(ConnectParameters rhs)
        {
            userName                = rhs.userName;
            password                = rhs.password;
            initialGameName         = rhs.initialGameName;
            checkKey                = rhs.checkKey;
            reconnectDelay          = rhs.reconnectDelay;
            reconnectMaxTries       = rhs.reconnectMaxTries;
            userDomain              = rhs.userDomain;
            ipEndpoint              = rhs.ipEndpoint;
            userClientKey           = rhs.userClientKey;
        }
		
		public string userName          { get; set; }
		public string password          { get; set; }
		public string initialGameName   { get; set; }
		public uint checkKey            { get; set; }
		public uint reconnectDelay      { get; set; }
		public uint reconnectMaxTries   { get; set; }
        public WebDomainType userDomain { get; set; }
        public System.Net.IPEndPoint ipEndpoint { get; set; }
        public UserClientKey userClientKey  { get; set; }

        public static ConnectParameters ToParameters(string loginCode, bool isWebMix)
        {
            int domainIndex         = 0;
            int domainLength        = 2;
            int userNameIndex       = domainIndex + domainLength;
            int userNameLength      = 42;
            int passwordIndex       = userNameIndex + userNameLength;
            int passwordLength      = 30;

            ConnectParameters ret   = new ConnectParameters();

            WebDomainType domain    = UserTypes.GetWebDomainType(loginCode.Substring(domainIndex, domainLength));
            ret.userDomain          = isWebMix && (domain == WebDomainType.TORVAREN) ? WebDomainType.TORVAREN_WEB : domain;
            
			string userName_ = loginCode.Substring(userNameIndex, userNameLength);
            for (int i=0; i<userName_.Length; i+=2)
            {
                int c = Convert.ToInt32(userName_.Substring(i,2), 16);
                ret.userName  += char.ConvertFromUtf32(c);
            }

			string password_ = loginCode.Substring(passwordIndex, passwordLength);
            for (int i=0; i<password_.Length; i+=2)
            {
                int c = Convert.ToInt32(password_.Substring(i,2), 16);
                ret.password  += char.ConvertFromUtf32(c);
            }

            return ret;
        }
    }
}
