/*
 * Fills the labels of a logged-in status panel with text looked up in a resource dictionary: who
 * is logged in, whether the printer function is on, the network state and the logout caption. The
 * constructor stores the dictionary and builds every label once through initialWindows.
 * updateNetworkStatus and repaintFunctionInfo later redraw only their own label. Network state is
 * held in currentIsOnline, which setNetworkStatus writes and getNetworkStatus reads.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace garvilia
{
    /// <summary>
    /// loginSuccessView.xaml 的互動邏輯
    /// </summary>
    public partial class loginSuccessView : UserControl
    {
        LogInfo log = LogInfo.GetInstance();
        private ResourceDictionary stringResource;
        /// <summary>
        /// Starts true, so the constructor's call to initialWindows shows the OK network text in
        /// black.
        /// </summary>
        private bool currentIsOnline = true;
        public loginSuccessView(string username, bool functionEnable, ResourceDictionary dict)
        {
            log.WriteLine("[loginSuccessView]initial");
            stringResource = dict;
            InitializeComponent();
            initialWindows(username, functionEnable, dict);
            log.WriteLine("[loginSuccessView]initial end");
        }

        public void initialWindows(string username, bool functionEnable, ResourceDictionary dict)
        {
            
            log.WriteLine("[initialWindows]start");
            // With a null dictionary each lookup returns null, which string concatenation treats
            // as empty, leaving only the user name.
            string strUsername = getStringValueFromDict("user") + username + getStringValueFromDict("hasLogin");
            // Backslashes become spaces, so DOMAIN\name shows as DOMAIN name. Each underscore is
            // then doubled because WPF treats a single underscore in label text as an access-key
            // marker and hides it.
            string userloginFormat = strUsername.Replace('\\', ' ');
            userloginFormat = userloginFormat.Replace("_", "__");
            userLogin.Content = userloginFormat;

            ricohPrinter.Content = getStringValueFromDict("RicohPrinter");
           
            string funtionStatus;

            if (functionEnable == true)
            {
                funtionStatus = getStringValueFromDict("currentPrinter") + getStringValueFromDict("ON");
            }
            else
            {
                funtionStatus = getStringValueFromDict("currentPrinter") + getStringValueFromDict("OFF");
            }

            function.Content = funtionStatus.Replace('\\',' ');

            bool networkStatusCurrent = getNetworkStatus();
            if (networkStatusCurrent)
            {
                networkStatus.Content = getStringValueFromDict("networkStatusOK");
                networkStatus.Foreground = new SolidColorBrush(Colors.Black);
            }
            else {
                networkStatus.Content = getStringValueFromDict("networkStatusNG");
                networkStatus.Foreground = new SolidColorBrush(Colors.Red);
            }

            logout.Content = getStringValueFromDict("exitLogin");

            log.WriteLine("[initialWindows]end");
        }

        public void updateNetworkStatus(bool networkNormal, ResourceDictionary dict)
        {
            Console.WriteLine("[updateNetworkStatus]start");

            // The flag is stored before repainting so that getNetworkStatus and any later
            // initialWindows call agree with what is shown.
            setNetworkStatus(networkNormal);

            Console.WriteLine("[updateNetworkStatus]begin to display network information");
            if (networkNormal)
            {
                Console.WriteLine("[updateNetworkStatus]current Network is OK");
                networkStatus.Content = getStringValueFromDict("networkStatusOK");
                networkStatus.Foreground = new SolidColorBrush(Colors.Black);
            }
            else
            {
                Console.WriteLine("[updateNetworkStatus]current Network is NG");
                networkStatus.Content = getStringValueFromDict("networkStatusNG");
                networkStatus.Foreground = new SolidColorBrush(Colors.Red);
            }
        }

        /// <summary>
        /// Builds the same function text as initialWindows, so the two must be changed together.
        /// </summary>
        public void repaintFunctionInfo(bool functionEnable, ResourceDictionary dict)
        {
            log.WriteLine("[repaintFunctionInfo]start");
            string funtionStatus;

            if (functionEnable == true)
            {
                funtionStatus = getStringValueFromDict("currentPrinter") + getStringValueFromDict("ON");
            }
            else
            {
                funtionStatus = getStringValueFromDict("currentPrinter") + getStringValueFromDict("OFF");
            }

            function.Content = funtionStatus.Replace('\\', ' ');

        }

        /// <summary>
        /// Every label reads through stringResource, the dictionary given to the constructor.
        /// </summary>
        private string getStringValueFromDict(string key)
        {
            if (stringResource == null) return null;
            return (string)stringResource[key];
        }
        public void setNetworkStatus(bool info)
        {
            log.WriteLine("[setNetworkStatus]value = " + info.ToString());
            currentIsOnline = info;
        }
        public bool getNetworkStatus()
        {
            return currentIsOnline;
        }
    }
}
