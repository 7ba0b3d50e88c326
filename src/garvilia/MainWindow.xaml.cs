/*
 * Runs a tray-resident WPF window that logs in to an IMAP mailbox, downloads mail whose subject
 * matches Global.matchSubject, prints the attachments on the default printer and follows those
 * jobs in the Windows spooler through WMI. Three worker threads share printJobList: the mail
 * thread appends an entry per non-XML attachment, the viewer thread polls Win32_PrintJob and flags
 * entries as jobs appear and vanish, and the recorder thread moves flagged entries into the
 * history XML. Settings are read from and written to the printInfo store. Workers reach the UI
 * through Dispatcher.Invoke, and the constructor's steps must run in their given order.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Management;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Media;
using System.ComponentModel;
using System.Net;


using System.Windows.Interop;

namespace garvilia
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>

    public partial class MainWindow : Window
    {

        /// <summary>
        /// Signature used to marshal a finished history row from the viewer thread onto the grid's
        /// dispatcher; handleAllPrintJobHistory and handlePrintedJobSendOK wrap UpdateGridView in
        /// it.
        /// </summary>
        public delegate void InvokeDelegate(ArrayList input);

        /// <summary>
        /// Signature for handing the trimmed spooler list from the viewer thread to UpdateListBox1
        /// on the UI thread.
        /// </summary>
        public delegate void InvokeDelegateListBox1(ArrayList input);

        /// <summary>
        /// Signature the mail thread uses to pass a connectivity result to UpdateNetWorkStatus on
        /// the login view's dispatcher after each login, download or logout attempt.
        /// </summary>
        public delegate void InvokeNetWorkDelegate(Boolean networkStatus);

        /// <summary>
        /// Single resource dictionary behind every localized string lookup in this class. A
        /// language switch only changes its Source, so menus, grid and login view that read it by
        /// key show the new texts once they are repainted.
        /// </summary>
        ResourceDictionary dict = new ResourceDictionary();

        
        /// <summary>
        /// Tray icon and its context menu, built in createNotificationIcon. menuItem_PrintFunction
        /// carries the On and Off submenu items, whose check marks are kept in step with
        /// printOptionButton and radioButton2 by the print-function handlers.
        /// </summary>
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.ContextMenu NicontextMenu;
        private System.Windows.Forms.MenuItem menuItem_PrintFunction;
        private System.Windows.Forms.MenuItem menuItem_Hide;
        private System.Windows.Forms.MenuItem menuItem_Show;
        private System.Windows.Forms.MenuItem menuItem_Exit;

        private System.Windows.Forms.MenuItem subMenuItem_On;
        private System.Windows.Forms.MenuItem subMenuItem_Off;

        /// <summary>
        /// History grid placed in border1. It stays null until the constructor creates it, which is
        /// why Language_SelectionChanged tests it before use.
        /// </summary>
        GridManagement view = null;
        /// <summary>
        /// Panel shown in border2 after a successful login. It is null until login_Click creates
        /// it, and the handlers that talk to it test for null first.
        /// </summary>
        loginSuccessView loginSuccessWindow = null;

        /// <summary>
        /// 初始化线程，获取打印历史和获取邮件并打印
        /// </summary>

        private Thread mailThread;
        /// <summary>
        /// Worker threads: mailThread runs getContentAndPrint, jobViewThread runs viewPrintJob and
        /// recordJobToHDD runs recordPrintJobToHDDXML. initialThread creates all three unstarted so
        /// the IsAlive tests in the start and shut-down helpers have an object to look at.
        /// </summary>
        private Thread jobViewThread;
        private Thread recordJobToHDD;

        /// <summary>
        /// Stop request for the mail thread. getContentAndPrint loops while it is false,
        /// RequestMailProcessStop sets it and startMailProcessThread clears it.
        /// </summary>
        private Boolean isStop = false;

        /// <summary>
        /// Full mailbox address and password, copied here only after login_Click's test login has
        /// succeeded, so the mail thread only works with credentials the server accepted.
        /// showLoginWindow blanks them again.
        /// </summary>
        private String usernameThread = "";
        private String passwordThread = "";

        /// <summary>
        /// Index of the server chosen in mailAddressBox, set by chooseMailType_SelectionChanged and
        /// passed to aeNetMailClass.setParameter at login and again on every mail cycle.
        /// </summary>
        private int SelectedIndexThread;

        /// <summary>
        /// True while a mailbox is logged in: set in login_Click, cleared in showLoginWindow. The
        /// print-function handlers only start the mail thread when this is true.
        /// </summary>
        private Boolean printJobActived = false;

        /// <summary>
        /// Whether automatic fetch-and-print is switched on. It mirrors printOptionButton and the
        /// stored printOption, and together with printJobActived and isPrinting it selects the tray
        /// tooltip.
        /// </summary>
        private Boolean printFunction = true;

        //第一次启动
        private Boolean isFirstTime = true;

        /// <summary>
        /// Set by the mail thread while it works through one mail's attachments and cleared
        /// afterwards, so the tray tooltip can show the working state.
        /// </summary>
        private Boolean isPrinting = false;

        private Boolean proxyOpen = false;

        /// <summary>
        /// Serves two purposes: getMailClick sets it to ask for an immediate fetch, and
        /// getContentAndPrint keeps it true for the whole cycle it is running. A second click
        /// during a cycle therefore shows getMailNotice instead of queuing another fetch.
        /// </summary>
        private Boolean getMailImmediatelyFlag = false;


        /// <summary>
        ///  save the print jobs that have been decteted
        /// </summary>
        LinkedList<ArrayList> printJobList = new LinkedList<ArrayList>();
        /// <summary>
        /// Run flag for both the viewer and the recorder loops. Clearing it lets each loop finish
        /// its current pass and return; Window_Closing sets it back to true when it cancels a
        /// close.
        /// </summary>
        Boolean jobViewAlwaysWorking = true;

        /// <summary>
        /// Single IMAP client shared by login_Click and the mail thread. Its proxy is set in
        /// prepareAction and proxyOpen_Click, and its stop key follows RequestMailProcessStop.
        /// </summary>
        aeNetMailProcess aeNetMailClass = new aeNetMailProcess();

        /// <summary>
        /// Server details handed to aeNetMailClass.setParameter: IMAP address, port, SSL marker and
        /// three further fixed entries. Created in initialMailInfo, rebuilt in login_Click and read
        /// by the mail thread on every cycle.
        /// </summary>
        ArrayList mailInfoForOther;

        //是否为初次显示此项内容
        Boolean isInitTextValue = true;
        //是否为初次显示此项内容
        Boolean isInitProxyValue = true;

        /// <summary>
        /// Shared logger and settings store, both taken from GetInstance. Every persisted option
        /// read in this class comes from printInfo.
        /// </summary>
        private LogInfo log = LogInfo.GetInstance();
        private XmlTool printInfo = XmlTool.GetInstance();

        /// <summary>
        /// Proxy options as edited in the UI but not yet saved, each holding yes or no. The
        /// tab-leave check and Window_Closing compare them with printInfo to detect unsaved edits.
        /// </summary>
        private String proxyAccountValue = "";
        private String proxyOptionValue = "";

        /// <summary>
        /// Scratch list used only by gridViewShowNotPage to collect history items before they are
        /// pushed to the grid; a normal pass clears it at the end.
        /// </summary>
        private System.Collections.Generic.List<JobHistoryItem> jobs = new System.Collections.Generic.List<JobHistoryItem>();

        #region logProcessAndPrintJobView

        /// <summary>
        /// 构造函数，进行图形界面的初始化和变量适配流程
        /// </summary>
        public MainWindow()
        {
            // Order matters here: the dictionary must be loaded before createNotificationIcon
            // reads menu texts from it, the tray menu must exist before prepareAction sets its
            // check marks, view must exist before the grid is filled, and initialThread must
            // create the Thread objects before the two start helpers test IsAlive. The viewer and
            // recorder threads start at once and run for the window's lifetime; the mail thread
            // waits for a login.
            log.WriteLine("\n[MainWindow]InitializeComponent Start");
            InitializeComponent();
            log.WriteLine("[MainWindow]InitializeComponent End");

            SetLanguageDictionary();
            createNotificationIcon();
            view = new GridManagement(dict);
            this.border1.Child = view;
            prepareAction();

            initialThread();

            //启动的时就开始记录
            startViewPrintjobThread();
            //启动的时就开始记录
            startRecordPrintJobThread();
        }

        /// <summary>
        /// 设置语言资源，并设定中英文切换的comboBox
        /// </summary>
        private void SetLanguageDictionary()
        {
            // Picks the UI language. With no stored language it follows the current thread
            // culture, Chinese for zh-CN and English otherwise; a stored chinese selects Chinese
            // and any other stored value English. comboBox1 index 0 is Chinese and 1 is English,
            // the same mapping Language_SelectionChanged reads back. Nothing is written to the
            // settings here.
            log.WriteLine("*** Entry function SetLanguageDictionary ***");

            if (printInfo.GetXmlInformation("language").Equals(""))
            {
                if (System.Threading.Thread.CurrentThread.CurrentCulture.ToString().Equals("zh-CN"))
                {
                    //显示语言选择框的初始状态为当前语言
                    this.comboBox1.SelectedIndex = 0;
                    dict.Source = new Uri(Global.CN_resource, UriKind.Relative);
                }
                else
                {
                    this.comboBox1.SelectedIndex = 1;
                    dict.Source = new Uri(Global.ENG_resource, UriKind.Relative);
                }
            }
            else
            {
                String language = printInfo.GetXmlInformation("language");
                switch (language)
                {
                    case "chinese":
                        this.comboBox1.SelectedIndex = 0;
                        dict.Source = new Uri(Global.CN_resource, UriKind.Relative);
                        log.WriteLine("Setting  Chinese  ");
                        break;
                    default:
                        this.comboBox1.SelectedIndex = 1;
                        dict.Source = new Uri(Global.ENG_resource, UriKind.Relative);
                        log.WriteLine("Setting  English  ");
                        break;
                }
            }

            // Registers dict with the window's resources so lookups that go through the window
            // find its keys; code in this class reads dict directly by key.
            this.Resources.MergedDictionaries.Add(dict);

        }

        /// <summary>
        /// 启动时初始化动作
        /// 1：初始化邮箱的相关设置
        /// 2：显示grid表格中的内容
        /// 3：删除打印历史中的文件
        /// 4：读取是否需要开机自动启动“获取邮件并打印”的设置信息
        /// 5：初始化与邮件服务器联系使用的代理服务器的设置信息
        /// </summary>
        private void prepareAction()
        {
            // Startup steps that move persisted settings into the UI. Mail account fields are
            // filled first, the grid is loaded from the history file and leftover job folders are
            // removed. The stored printOption decides the radio buttons and tray submenu; when the
            // stored proxyOption is yes, the proxy is pushed into aeNetMailClass, with credentials
            // only when proxyAccount is yes. initProxySetting then mirrors the proxy settings into
            // the proxy tab.
            initialMailInfo();
            gridViewUpdateFromConfigFile();

            DeleteDownloadFiles();

            //获取是否开机自动启动“邮件获取并打印”设置                                                                                                          
            String autoPrintFunctionOption = printInfo.GetXmlInformation("printOption");
            proxyOptionValue = printInfo.GetXmlInformation("proxyOption");

            log.WriteLine("[prepareAction]printOption = " + autoPrintFunctionOption);
            // Only the exact string on enables the print function; any other stored value leaves
            // it off and flips the tray submenu from its default On to Off.
            if (autoPrintFunctionOption.Equals("on"))
            {
               this.printOptionButton.IsChecked = true;
            }
            else
            {
               this.radioButton2.IsChecked = true;
               printFunction = false;
               subMenuItem_On.Checked = false;
               subMenuItem_Off.Checked = true;
            }
            //proxy setting

            if (printInfo.GetXmlInformation("proxyOption").Equals("yes"))
            {
                // proxyAccount yes means the proxy needs credentials, so the stored user name and
                // password go to setProxy; otherwise empty strings are passed.
                if (printInfo.GetXmlInformation("proxyAccount").Equals("yes"))
                {
                    this.aeNetMailClass.setProxy(true, printInfo.GetXmlInformation("proxyAddress"),
                        Convert.ToInt32(printInfo.GetXmlInformation("proxyPort")),
                        printInfo.GetXmlInformation("proxyName"),
                        printInfo.GetXmlInformation("proxyPassword"));
                }
                else
                {
                    this.aeNetMailClass.setProxy(true, printInfo.GetXmlInformation("proxyAddress"),
                        Convert.ToInt32(printInfo.GetXmlInformation("proxyPort")),"","");
                }
            }
            this.initProxySetting();
        }

        /// <summary>
        /// Brings the proxy tab in line with the stored settings; tabControl1_SelectionChanged also
        /// calls it to throw away unsaved edits. When proxyOption is yes the fields are loaded and
        /// enabled through getProxyValue; otherwise the stored values are still shown but every
        /// proxy control is disabled until the proxy checkbox is ticked.
        /// </summary>
        private void initProxySetting()
        {
            proxyOptionValue = printInfo.GetXmlInformation("proxyOption");
            proxyAccountValue = printInfo.GetXmlInformation("proxyAccount");

            log.WriteLine("[prepareAction]proxyOption = " + proxyOptionValue);
            Console.WriteLine("[prepareAction]proxyOption = " + proxyOptionValue);

            if (proxyOptionValue.Equals("yes"))
            {
                proxyOpenCheckBox.IsChecked = true;
                proxyOpen = true;
                this.getProxyValue();
            }
            else
            {
                // Stored values are filled in even while the proxy is off; the later branch of
                // proxyOpen_Click only re-enables these boxes and does not reload them.
                this.proxyAddressText.Text = printInfo.GetXmlInformation("proxyAddress");
                this.proxyPortText.Text = printInfo.GetXmlInformation("proxyPort");
                if (proxyAccountValue.Equals("yes"))
                {
                    anonymousCheckBox.IsChecked = true;
                }
                else
                {
                    anonymousCheckBox.IsChecked = false;
                }
                this.proxyUsernameText.Text = printInfo.GetXmlInformation("proxyName");
                this.proxyPasswordText.Password = printInfo.GetXmlInformation("proxyPassword");

                //选中后，因为只有印刷状态中代理服务器的选项才会起效，因此这里强制的不可选
                this.anonymousCheckBox.IsEnabled = false;

                proxyOpenCheckBox.IsChecked = false;
                proxyAddressText.IsEnabled = false;
                proxyPortText.IsEnabled = false;
                proxyUsernameText.IsEnabled = false;
                proxyPasswordText.IsEnabled = false;
                proxyReset.IsEnabled = false;
                proxyConfirm.IsEnabled = false;
            }
        }

        /// <summary>
        /// 根据打印历史xml文件中printerJob的内容，显示至表格中
        /// </summary>
        private void gridViewShowNotPage()
        {
            // Rebuilds the grid from the history XML file, reading each record's elements into a
            // JobHistoryItem and numbering records from 1. Rows are pushed through UpdateGridView
            // after view.clearToGrid, so the grid then holds only what the file contains. A read
            // error is logged and returns before the grid is cleared, leaving it as it was.
            String filename = Global.configFileSavedPath + Global.configFileName;

            XmlTextReader xmlData = null;

            try
            {
                xmlData = new XmlTextReader(filename);
            }
            catch (Exception e)
            {
                log.WriteLine("[gridViewShowNotPage]XmlTextReader " + filename + "error: " + e.Message);
                return;
            }

            ArrayList list = new ArrayList();
            JobHistoryItem jobHistoryItemInstance = new JobHistoryItem();

            // count numbers the records; once it passes Global.printJobHistoryShowMaxNumber the
            // loop still reads to the end of the file but stores nothing more.
            int count = 1;

            /// 读取出来的内容，需要加上序号，最多100行
            try
            {
                while (xmlData.Read())
                {
                    if (count > Global.printJobHistoryShowMaxNumber)
                        continue;
                    if (xmlData.NodeType == XmlNodeType.Element)
                    {
                        if (xmlData.Name == "PrintTime")
                        {
                            jobHistoryItemInstance.setRealTime(xmlData.ReadElementString().Trim());
                        }
                        if (xmlData.Name == "Time")
                        {
                            jobHistoryItemInstance.setTime(xmlData.ReadElementString().Trim());
                        }
                        if (xmlData.Name == "User")
                        {
                            jobHistoryItemInstance.setUser(xmlData.ReadElementString().Trim());
                        }
                        if (xmlData.Name == "DocName")
                        {
                            jobHistoryItemInstance.setDocName(xmlData.ReadElementString().Trim());
                        }
                        if (xmlData.Name == "Page")
                        {
                            jobHistoryItemInstance.setPage(xmlData.ReadElementString().Trim());
                        }
                        if (xmlData.Name == "Size")
                        {
                            jobHistoryItemInstance.setSize(xmlData.ReadElementString().Trim());
                        }
                        if (xmlData.Name == "Result")
                        {
                            jobHistoryItemInstance.setResult(xmlData.ReadElementString().Trim());

                        }
                    }
                    // Each end tag the reader stops on closes the current item: it receives the
                    // running number, is stored in jobs, and a fresh item is started.
                    if (xmlData.NodeType == XmlNodeType.EndElement)
                    {
                        jobHistoryItemInstance.setNo(count.ToString());
                        jobs.Add(jobHistoryItemInstance);
                        jobHistoryItemInstance = new JobHistoryItem();
                        count++;
                    }
                }
            }

            catch (Exception e)
            {
                log.WriteLine("[gridViewShowNotPage]read " + filename + "error: " + e.Message);
                xmlData.Close();
                return;
            }

            log.WriteLine("\n HHHHHHHHHHHHHH JobHistoryList length = " + jobs.Count.ToString() + "  HHHHHHHHHHHHHHHHHHHHHHHHH\n");

            xmlData.Close();

            //view初始化
            view.clearToGrid();

            //一次性读取完所有内容，开始转移到view上
            try
            {
                // Each history item becomes one eight-value row in grid column order: number,
                // print time, time, user, document name, pages, size and result.
                for (int i = 0; i < jobs.Count; i++)
                {
                    list.Add(jobs[i].getNo());
                    list.Add(jobs[i].getRealTime());
                    list.Add(jobs[i].getTime());
                    list.Add(jobs[i].getUser());
                    list.Add(jobs[i].getDocName());
                    list.Add(jobs[i].getPage());
                    list.Add(jobs[i].getSize());
                    list.Add(jobs[i].getResult());
                    this.UpdateGridView(list);
                    list.Clear();

                }
            }
            catch(Exception e)
            {
                log.WriteLine("[gridViewShowNotPage]ArrayList  readerData operate error: " + e.Message);
            }
            jobs.Clear();
        }

        ///<summary>
        /// 计算记录于xml的printerJob个数
        ///</summary>
        int itemsCount = 0;

        /// <summary>
        /// Counts printerJob elements in the history file into itemsCount, which is only logged,
        /// then rebuilds the grid through gridViewShowNotPage. A missing file skips both steps.
        /// </summary>
        private void prepareForGridView()		//计算printerJob的个数
        {
            String filename = Global.configFileSavedPath + Global.configFileName;
            if (!File.Exists(filename))
            {
                log.WriteLine(filename + " is not find!");
                return;
            }
            XmlTextReader xmlData = new XmlTextReader(filename);

            itemsCount = 0;
            try
            {
                while (xmlData.Read())
                {
                    if (xmlData.NodeType == XmlNodeType.Element && xmlData.Name == "printerJob")
                        itemsCount++;
                }
            }
            catch (Exception e)
            {
                log.WriteLine("[prepareForGridView]read " + filename + "error: " + e.Message);
            }
            log.WriteLine("[prepareForGridView]" + filename + " contains " + itemsCount.ToString() + "  items !");
            xmlData.Close();
            gridViewShowNotPage();
        }

        private void gridViewShow(int pageNum)
        {
        }

        /// <summary>
        /// 根据xml文件中的内容更新grid表格
        /// </summary>
        private void gridViewUpdateFromConfigFile()
        {
            // Appends one grid row per history record without clearing the grid first, which suits
            // the single call made at startup. It relies on each record starting with PrintTime
            // and ending with Result: PrintTime bumps the row number and opens the row, the middle
            // elements add their text in file order, and Result adds the last value, pushes the
            // row and empties the list. Two records give rows numbered 1 and 2.
            log.WriteLine("[gridViewUpdateFromConfigFile]enter");
            String filename = Global.configFileSavedPath + Global.configFileName;
            if (!File.Exists(filename))
            {
                log.WriteLine(filename + " is not find!");
                return;
            }
            XmlTextReader xmlData = null;

            try
            {
                xmlData = new XmlTextReader(filename);
            }
            catch (Exception e)
            {
                log.WriteLine("[gridViewUpdateFromConfigFile]XmlTextReader error: " + e.Message);
                return;
            }

            int jobMarkValue = 0;
            ArrayList list = new ArrayList();
            try
            {
                while (xmlData.Read())
                {
                    if (xmlData.NodeType == XmlNodeType.Element)
                    {
                        switch (xmlData.LocalName)
                        {
                            case "PrintTime":
                                jobMarkValue++;
                                list.Add(jobMarkValue.ToString());
                                list.Add(xmlData.ReadString());
                                break;
                            case "Time":
                                list.Add(xmlData.ReadString());
                                break;
                            case "User":
                                list.Add(xmlData.ReadString());
                                break;
                            case "DocName":
                                list.Add(xmlData.ReadString());
                                break;
                            case "Page":
                                list.Add(xmlData.ReadString());
                                break;
                            case "Size":
                                list.Add(xmlData.ReadString());
                                break;
                            case "Result":
                                list.Add(xmlData.ReadString());
                                this.UpdateGridView(list);
                                list.Clear();
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.WriteLine("[gridViewUpdateFromConfigFile]read " + filename + " error: " + e.Message);
            }
            xmlData.Close();
            log.WriteLine("[gridViewUpdateFromConfigFile]exit normal");
        }

        /// <summary>
        /// 打印历史删除文件夹中的文件
        /// </summary>
        private static void DeleteDownloadFiles()
        {
            // Removes every subfolder of Global.configFileSavedPath with all its contents, while
            // files directly in that folder, such as the history XML, stay. These subfolders are
            // what isPrintJobFolderRemain and isPrintJobFolderRemainExcludePDF count as job
            // folders. IO errors propagate to the caller.
            DirectoryInfo dir = new DirectoryInfo(Global.configFileSavedPath);

            foreach (FileSystemInfo fsi in dir.GetFileSystemInfos())
            {
                if (fsi is DirectoryInfo)
                {
                    DirectoryInfo di = (DirectoryInfo)fsi;
                    // Attributes are reset to Normal before the recursive delete so a read-only
                    // flag on the folder itself does not block it.
                    fsi.Attributes = FileAttributes.Normal;
                    System.IO.Directory.Delete(di.FullName, true);
                }
            }
        }

        /// <summary>
        /// 切换语言的响应动作
        /// 状态变换有三种：
        ///     1：第一次启动界面的状态变换
        ///     2：由用户操作界面引起的状态变换：a、选中英文切换至英文，b、选中中文切换至中文
        ///     3：语言资源设置相关的状态变换
        /// </summary>
        private void Language_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Switches the UI language when comboBox1 changes. The first call only reapplies the
            // stored language, chinese giving Chinese and anything else English, and saves
            // nothing; later calls follow the user's choice, index 0 Chinese and 1 English, and
            // persist it. Afterwards the tray menu, the grid headings and, once logged in, the
            // login view are redrawn with the new dictionary.
            ComboBox combo = sender as ComboBox;
            if (isFirstTime)
            {

                if (printInfo.GetXmlInformation("language").Equals("chinese"))
                {
                    this.comboBox1.SelectedIndex = 0;
                    dict.Source = new Uri(Global.CN_resource, UriKind.Relative);
                    log.WriteLine("[Language_SelectionChanged]First start : chinese Language");
                }
                else
                {
                    dict.Source = new Uri(Global.ENG_resource, UriKind.Relative);
                    this.comboBox1.SelectedIndex = 1;
                    log.WriteLine("[Language_SelectionChanged]First start : english Language");
                }
                isFirstTime = false;
            }
            else
            {
                log.WriteLine("[Language_SelectionChanged]enter to change language");

                if (combo.SelectedIndex == 0)
                {
                    //switch to Chinese
                    dict.Source = new Uri(Global.CN_resource, UriKind.Relative);
                    printInfo.ModifyXmlInformation("language", "chinese");
                    log.WriteLine("[Language_SelectionChanged]chinese language resouce is ready");
                }
                else //english
                {
                    dict.Source = new Uri(Global.ENG_resource, UriKind.Relative);
                    printInfo.ModifyXmlInformation("language", "english");
                    log.WriteLine("[Language_SelectionChanged]english language resouce is ready");
                }
            }

            // dict is the same object every time and only its Source changed above, so its entries
            // now resolve to the newly loaded language.
            this.Resources.MergedDictionaries.Add(dict);
            log.WriteLine("[Language_SelectionChanged]add language resouce completely");

            // repaintNotificationIcon does nothing until createNotificationIcon has built the
            // menu, and view is tested for null, so this handler does not touch either if it runs
            // before the constructor has created them.
            repaintNotificationIcon();
            if (view != null)
                view.changeGridWording(dict);

            if (loginSuccessWindow != null)
            {
                log.WriteLine("[Language_SelectionChanged]change UI after user login");
                // The login view is rebuilt from the current login fields and radio button state
                // so its texts change language without losing the shown account or print mode.
                String mailName = this.mailUserName.Text + "@" + this.mailAddressBox.Text;
                Boolean isPrintFunction = true;
                if (printOptionButton.IsChecked == true)
                {
                    isPrintFunction = true;
                }
                else
                {
                    isPrintFunction = false;
                }
                loginSuccessWindow.initialWindows(mailName, isPrintFunction, dict);
            }
            log.WriteLine("[Language_SelectionChanged]exit");
        }

        #endregion logProcessAndPrintJobView

        #region notifyIcon

        /// <summary>
        /// 创建托盘图标
        /// </summary>
        private void createNotificationIcon()
        {
            // Builds the tray icon and its context menu: Print function with On and Off submenu
            // items at index 0, then Hide, Show and Exit. Menu texts come from dict, so
            // SetLanguageDictionary must have run first. The On item starts checked; prepareAction
            // switches it to Off afterwards when the stored print option is not on.
            log.WriteLine("[createNotificationIcon]start to initial");
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon();
            this.NicontextMenu = new System.Windows.Forms.ContextMenu();
            this.menuItem_Hide = new System.Windows.Forms.MenuItem();
            this.menuItem_Show = new System.Windows.Forms.MenuItem();
            this.menuItem_Exit = new System.Windows.Forms.MenuItem();
            this.menuItem_PrintFunction = new System.Windows.Forms.MenuItem();

            this.subMenuItem_On = new System.Windows.Forms.MenuItem();
            this.subMenuItem_Off = new System.Windows.Forms.MenuItem();

            //创建图标的上下文参数
            this.notifyIcon1.ContextMenu = this.NicontextMenu;

            //图标文件必须存在，否则线程进入run模式失败
            if (File.Exists(Global.printer_ico))
                this.notifyIcon1.Icon = new System.Drawing.Icon(Global.printer_ico);
            else
                log.WriteLine(Global.printer_ico + " is not exists !");

            // The tooltip is set before the icon is shown; at this point printFunction is still
            // true and no mailbox is logged in, so the stop text is chosen.
            this.showNotificationText();

            this.notifyIcon1.Visible = true;

            // Double-click toggles the window; the single-click handler is empty.
            notifyIcon1.DoubleClick += new System.EventHandler(this.notifyIcon1_DoubleClick);
            notifyIcon1.Click += new System.EventHandler(this.notifyIcon1_Click);

            // Initialize contextMenu.
            this.NicontextMenu.MenuItems.AddRange(
                        new System.Windows.Forms.MenuItem[] {this.menuItem_PrintFunction,this.menuItem_Hide,this.menuItem_Show, this.menuItem_Exit});
            this.NicontextMenu.MenuItems[0].MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.subMenuItem_On, this.subMenuItem_Off });

            this.menuItem_PrintFunction.Index = 0;
            this.menuItem_PrintFunction.Text = (string)dict["printFunction"];
            //其它选项初始化
            this.menuItem_Hide.Text = (string)dict["hide"];
            this.menuItem_Hide.Index = 1;
            this.menuItem_Hide.Click += new System.EventHandler(this.menuItem_Hide_Click);
            this.menuItem_Show.Index = 2;
            this.menuItem_Show.Text = (string)dict["show"];
            this.menuItem_Show.Click += new System.EventHandler(this.menuItem_Show_Click);
            this.menuItem_Exit.Index = 3;
            this.menuItem_Exit.Text = (string)dict["exit"];
            this.menuItem_Exit.Click += new System.EventHandler(this.menuItem_Exit_Click);
            //是否启动打印功能选项 初始化
            this.subMenuItem_On.Text = (string)dict["ON"];
            this.subMenuItem_On.Click += new System.EventHandler(this.subMenuItem_On_Click);
            this.subMenuItem_On.Checked = true;
            this.subMenuItem_Off.Text = (string)dict["OFF"];
            this.subMenuItem_Off.Click += new System.EventHandler(this.subMenuItem_Off_Click);
            this.subMenuItem_Off.Checked = false;

            log.WriteLine("[createNotificationIcon]end initial");
        }

        /// <summary>
        /// 重绘图标
        /// </summary>
        private void repaintNotificationIcon()
        {
            // Reapplies localized texts to every tray menu item and the tooltip after a language
            // change. menuItem_Exit serves as the sign that createNotificationIcon has already
            // built the menu.
            if (menuItem_Exit != null)
            {
                log.WriteLine("[repaintNotificationIcon]enter");
                this.menuItem_Hide.Text = (string)dict["hide"];
                this.menuItem_Show.Text = (string)dict["show"];
                this.menuItem_PrintFunction.Text = (string)dict["printFunction"];
                this.menuItem_Exit.Text = (string)dict["exit"];
                this.subMenuItem_On.Text = (string)dict["ON"];
                this.subMenuItem_Off.Text = (string)dict["OFF"];
                showNotificationText();
                log.WriteLine("[repaintNotificationIcon]exit");
            }
        }

        /// <summary>
        /// 显示托盘图标的提示信息
        /// 包括下面4种：
        ///     1：未启动打印功能 printFunction == false
        ///     2：启动打印功能，开启“打印助手”未启动 printFunction == true && printJobActived == false
        ///     3：启动打印功能，开启“打印助手”启动 printFunction == true && printJobActived == true && isPrinting == false
        ///     4：启动打印功能，开启“打印助手”启动，同时正在进行打印 printFunction == true && printJobActived == true && isPrinting == true
        /// </summary>
        private void showNotificationText()
        {
            // Chooses the tray tooltip from three flags: stop text when the print function is off
            // or no mailbox is logged in, working text while the mail thread is printing, idle
            // text otherwise. It is called from UI handlers and from the mail thread.
            log.WriteLine("[showNotificationText] start ");

            if (printFunction)
            {
                if (printJobActived)
                {
                    if (isPrinting)
                        this.notifyIcon1.Text = (string)dict["workingDisplay"];
                    else
                        this.notifyIcon1.Text = (string)dict["idleDisplay"];
                }
                else
                {
                    this.notifyIcon1.Text = (string)dict["stopDisplay"];
                }
            }
            else
            {
                this.notifyIcon1.Text = (string)dict["stopDisplay"];
            }
            log.WriteLine("[showNotificationText] current state: " + this.notifyIcon1.Text);
        }

        /// <summary>
        /// Restores the window from the tray: Show undoes Hide, Normal undoes a minimized state,
        /// and Activate brings it to the front. Used by the tray menu, tray double-click and the
        /// single-instance message handled in WndProc.
        /// </summary>
        private void ShowApplication()
        {
            log.WriteLine("[ShowApplication]start to show");
            Show();
            this.WindowState = WindowState.Normal;
            // According to some sources these steps gurantee that an app will be brought to foreground.
            this.Activate();
            log.WriteLine("[ShowApplication]end show");

        }

        /// <summary>
        /// Notify Icon 响应事件
        /// </summary>
        private void notifyIcon1_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Tray double-click toggles between hidden and shown. IsVisible is tested rather than
        /// WindowState because minimizing also hides the window through Window_StateChanged.
        /// </summary>
        private void notifyIcon1_DoubleClick(object sender, System.EventArgs e)
        {
            log.WriteLine("[notifyIcon1_DoubleClick]enter");
            if (this.IsVisible)
            {
                log.WriteLine("[notifyIcon1_DoubleClick]hide application now");
                Hide();
            }
            else
                ShowApplication();
            log.WriteLine("[notifyIcon1_DoubleClick]exit");
        }

        /// <summary>
        /// Tray Show always restores, even when the window is already visible.
        /// </summary>
        private void menuItem_Show_Click(Object Sender, System.EventArgs e)
        {
            ShowApplication();
        }

        /// <summary>
        /// 退出操作事件，这里需要停止两个线程并删除dll文件后正常退出
        /// </summary>
        private void menuItem_Exit_Click(Object Sender, System.EventArgs e)
        {
            // Tray Exit goes through Close, so Window_Closing still runs its job-folder and
            // unsaved-proxy checks and may cancel the exit.
            log.WriteLine("[menuItem_Exit_Click]enter");

            this.Close();
            log.WriteLine("[menuItem_Exit_Click]exit");
        }

        /// <summary>
        /// Hides to the tray; all worker threads keep running.
        /// </summary>
        private void menuItem_Hide_Click(Object Sender, System.EventArgs e)
        {
            log.WriteLine("[menuItem_Hide_Click]enter");
            Hide();
            log.WriteLine("[menuItem_Hide_Click]exit");
        }

        /// <summary>
        /// Turns the print function on from the tray. The body only runs while printOptionButton is
        /// unchecked, so choosing On when it is already on just refreshes the check marks. It
        /// persists printOption on, starts the mail thread if a mailbox is logged in, syncs the
        /// radio buttons and informs the login view.
        /// </summary>
        private void subMenuItem_On_Click(Object Sender, System.EventArgs e)
        {
            subMenuItem_On.Checked = true;//开启打印图标被选中
            subMenuItem_Off.Checked = false;
            if (printOptionButton.IsChecked == false)
            {
                printFunction = true;
                printInfo.ModifyXmlInformation("printOption", "on");
                if (printJobActived)
                {
                    startMailProcessThread();
                }
                this.printOptionButton.IsChecked = true;
                this.radioButton2.IsChecked = false;
                log.WriteLine("[subMenuItem_On_Click]current PrintFunction = " + Convert.ToString(printFunction));
                if (loginSuccessWindow != null)
                {
                    loginSuccessWindow.repaintFunctionInfo(printFunction,dict);
                }
            }
        }

        /// <summary>
        /// Turns the print function off from the tray in every case: persists off, asks the mail
        /// thread to stop, syncs the radio buttons and informs the login view.
        /// </summary>
        private void subMenuItem_Off_Click(Object Sender, System.EventArgs e)
        {
            subMenuItem_Off.Checked = true;//关闭打印的图标被选中
            subMenuItem_On.Checked = false;
            printFunction = false;
            printInfo.ModifyXmlInformation("printOption", "off");
            RequestMailProcessStop();
            this.radioButton2.IsChecked = true;
            this.printOptionButton.IsChecked = false;
            log.WriteLine("[subMenuItem_Off_Click]current PrintFunction = " + Convert.ToString(printFunction));
            if (loginSuccessWindow != null)
            {
                loginSuccessWindow.repaintFunctionInfo(printFunction,dict);
            }
        }

        #endregion notifyIcon

        /// <summary>
        /// Minimizing hides the window completely, so the tray icon becomes the only way back.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            if (WindowState == WindowState.Minimized)
            {
                log.WriteLine("[Window_StateChanged]hide");
                this.Hide();
            }
        }

        #region configure_Proxy

        /// <summary>
        /// Clears the address and port boxes, and the user name and password boxes only while
        /// anonymousCheckBox is checked. Nothing is saved; the OK button or the tab-leave check
        /// decides what is kept.
        /// </summary>
        private void proxyResetBtn_Click(object sender, RoutedEventArgs e)
        {
            log.WriteLine("[proxyResetBtn_Click]enter");
            
            this.proxyAddressText.Clear();
            this.proxyPortText.Clear();
            if (anonymousCheckBox.IsChecked == true)
            {
                this.proxyUsernameText.Clear();
                this.proxyPasswordText.Clear();
                
            }
            log.WriteLine("[proxyResetBtn_Click]exit");
        }

        /// <summary>
        /// 记录配置的代理服务器的相关信息，xml文件记录需要写、configure类成员变量的修改也需要在此做
        /// </summary>
        /// <returns></returns>
        private Boolean recordProxyValue()
        {

            // Validates and saves the proxy tab. Checks run only while proxyOptionValue is yes:
            // address and port must be non-blank, the port must parse as an Int32, and with
            // anonymousCheckBox checked user name and password must be non-blank. Any failure
            // shows a localized message and returns false without saving. Otherwise all six proxy
            // settings go to printInfo and true is returned; Window_Closing uses the result to
            // decide whether closing may proceed.
            String proxyAddressValue = null;
            String proxyPortStringValue = "";
            String proxyUsernameValue = "";
            String proxyPasswordvalue = "";
            proxyAddressValue = this.proxyAddressText.Text.Trim();
            proxyPortStringValue = this.proxyPortText.Text.Trim();

            if (anonymousCheckBox.IsChecked == true)
            {
                proxyAccountValue = "yes";
            }
            else
            {
                proxyAccountValue = "no";
            }

            proxyUsernameValue = this.proxyUsernameText.Text.Trim();
            proxyPasswordvalue = this.proxyPasswordText.Password.Trim();

            //这两个只有在开启使用代理服务器的情况下才是有效的
            if (this.proxyOptionValue.Equals("yes"))
            {
                if (this.proxyAddressText.Text.Trim().Equals(""))
                {
                    MessageBox.Show((string)dict["proxyAddressIsNull"]);
                    return false;
                }
                if (this.proxyPortText.Text.Trim().Equals(""))
                {
                    MessageBox.Show((string)dict["proxyPortIsNull"]);
                    return false;
                }

                int portNo = 0;
                // checkInputStringIsNumber uses Int32.TryParse, so a port of 8080 passes while
                // 80a0 or a number beyond the Int32 range fails.
                if (checkInputStringIsNumber(proxyPortText.Text.Trim()))
                    portNo = Convert.ToInt32(proxyPortStringValue);
                else
                {
                    MessageBox.Show((string)dict["WrongFormat"]);
                    return false;
                }
                log.WriteLine("Proxy Server : " + proxyAddressValue + "  Port : " + proxyPortText.Text.Trim());


                //只有当勾选匿名的时候代理服务器的用户名和密码才必须填写
                if (anonymousCheckBox.IsChecked == true)
                {
                    if (this.proxyUsernameText.Text.Trim().Equals(""))
                    {
                        MessageBox.Show((string)dict["usernameIsNull"]);
                        return false;
                    }
                    if (this.proxyPasswordText.Password.Trim().Equals(""))
                    {
                        MessageBox.Show((string)dict["passwordIsNull"]);
                        return false;
                    }
                }        
            }

            // Address, port and credentials are stored trimmed; option and account are the yes or
            // no strings held in the fields.
            printInfo.ModifyXmlInformation("proxyOption", proxyOptionValue);
            printInfo.ModifyXmlInformation("proxyAddress", proxyAddressValue);
            printInfo.ModifyXmlInformation("proxyPort", proxyPortText.Text.Trim());
            printInfo.ModifyXmlInformation("proxyAccount", proxyAccountValue);
            printInfo.ModifyXmlInformation("proxyName", proxyUsernameValue);
            printInfo.ModifyXmlInformation("proxyPassword", proxyPasswordvalue);

            if (loginSuccessWindow != null && loginSuccessWindow.getNetworkStatus())
            {
                MessageBox.Show((string)dict["proxySettingValid"]);
            }

            MessageBox.Show((string)dict["setComplete"]);
            return true;
        }

        /// <summary>
        /// The return value is ignored here; the user has already seen the reason in a message box.
        /// </summary>
        private void proxyOkBtn_Click(object sender, RoutedEventArgs e)
        {
            log.WriteLine("[proxyOkBtn_Click]enter");

            recordProxyValue();     
        }
        #endregion configure_Proxy

        #region configure_MailInfo

        /// <summary>
        /// Clears the login form and reselects the first preset server, which may also refill the
        /// IMAP fields if a selection handler is attached to mailAddressBox.
        /// </summary>
        private void reset_Click(object sender, RoutedEventArgs e)
        {
            log.WriteLine("[reset_Click]reset the user info");
            passwordBox1.Clear();
            mailAddressBox.SelectedIndex = 0;
            mailUserName.Clear();
            log.WriteLine("[reset_Click]end");
        }

        /// <summary>
        /// Validates the login form, saves the account and server details, then tests them with a
        /// real IMAP login and logout before anything else changes. Only after the test succeeds
        /// are the credentials copied for the mail thread, the form swapped for loginSuccessView
        /// and, if the print option is on, the mail thread started. A failed test shows
        /// LoginErrorMessage and leaves the form in place.
        /// </summary>
        private void login_Click(object sender, RoutedEventArgs e)
        {
            

            log.WriteLine("[login_Click]enter");

            if (mailUserName.Text.Trim().Equals(""))
            {
                MessageBox.Show((string)dict["usernameIsNull"]);
                log.WriteLine("[login_Click]userName is null!");
                return;
            }
            if (passwordBox1.Password.Trim().Equals(""))
            {
                MessageBox.Show((string)dict["passwordIsNull"]);
                log.WriteLine("[login_Click]password is null!");
                return;
            }

           
	// The user name is saved before the server fields are checked, so it is kept even when a later
	// check stops the login.
	string mailName = this.mailUserName.Text.Trim();
          printInfo.ModifyXmlInformation("mailName", mailName);
	log.WriteLine("[login_Click]save mailName[" + mailName + "] to Xml file on HDD");

	// mailInfoForOther is rebuilt from scratch in a fixed order: IMAP address, port, SSL or NONE,
	// then the three fixed entries added below.
	mailInfoForOther.Clear();
	if((null == this.mailAddressBox.Text) || this.mailAddressBox.Text.Trim().Equals(""))
	{
		 MessageBox.Show((string)dict["mailAdressIsNull"]);
                    log.WriteLine("[login_Click]mailAddress is null!");
                    return;
	}

	if((null == this.imapAddressInput.Text) || 
		(this.imapAddressInput.Text.Trim().Equals("")))
	{
		 MessageBox.Show((string)dict["imapAdressIsNull"]);
                    log.WriteLine("[login_Click]IMAP Address is null!");
                    return;
	}

	if((null == this.imapPortInput.Text) || 
		(this.imapPortInput.Text.Trim().Equals("")))
	{
		 MessageBox.Show((string)dict["imapPortIsNull"]);
                    log.WriteLine("[login_Click]IMAP Port is null!");
                    return;
	}
   
    // The port must parse as an Int32; blank input was already rejected above.
    if(!checkInputStringIsNumber(imapPortInput.Text)){
       MessageBox.Show((string)dict["imapPortIsError"]);
                    log.WriteLine("[login_Click]IMAP Port is not number input!");
                    return;
    }
        
   	Console.WriteLine("****************login selectIndex = {0}",SelectedIndexThread);

    mailInfoForOther.Add(this.imapAddressInput.Text);
	mailInfoForOther.Add(this.imapPortInput.Text);

    printInfo.ModifyXmlInformation("mailName", "server", this.mailAddressBox.Text);
    printInfo.ModifyXmlInformation("mailName", "imapAddress", this.imapAddressInput.Text);
    printInfo.ModifyXmlInformation("mailName", "port", this.imapPortInput.Text);

    // sslSeclect index 0 means SSL and any other index NONE, the same mapping
    // chooseMailType_SelectionChanged and initialMailInfo use when they set it.
    if(this.sslSeclect.SelectedIndex == 0)
    {
		mailInfoForOther.Add("SSL");
		printInfo.ModifyXmlInformation("mailName", "isSSL", "SSL");
        log.WriteLine("[login_Click]imap SSL enable");
    }
    else
    {
		mailInfoForOther.Add("NONE");
		printInfo.ModifyXmlInformation("mailName", "isSSL", "NONE");
        log.WriteLine("[login_Click]imap SSL disenable");
    }  

	mailInfoForOther.Add("");
	mailInfoForOther.Add("1");
	mailInfoForOther.Add("");
 
    // The full address is the user name box and the server box joined with @; this string is what
    // the mail thread logs in with later.
    String mailFullName = mailUserName.Text + "@" + mailAddressBox.Text;
    String mailPassword = passwordBox1.Password;

    Console.WriteLine("use new Imap lib - aeNetMail");
    log.WriteLine("[login_Click]username = " + mailFullName);
	log.WriteLine("[login_Click]imapAddress = " + imapAddressInput.Text);
	log.WriteLine("[login_Click]imap port = " + imapPortInput.Text);
  
	this.aeNetMailClass.setParameter(SelectedIndexThread,mailFullName,mailPassword,mailInfoForOther);

	String strInfo = null;
	int err = 0;

	try
	{
		// This login only checks the credentials; the session is closed again below, and the mail
		// thread opens its own session on every cycle.
		this.aeNetMailClass.loginImapServer();
		err = 0;
	}
		catch(Exception ex)
		{
			strInfo = ex.Message;
			err = -1;
		}

	switch(err)
	{
		case 0:
        log.WriteLine("Login Email address : " + mailFullName + " success");
        Console.WriteLine("login email address : "+ mailFullName + " success");
		break;
		default:
        log.WriteLine("Login Email address : " + mailFullName + " failed: " + strInfo);
		MessageBox.Show((string)dict["LoginErrorMessage"]);
		break;
	}

	if(0 != err)
		return;  
  
  
	// A failed logout is only logged, since the credentials have already proven valid.
	try
  	{
  		this.aeNetMailClass.logoutImapServer();
  	}
  	catch(Exception ex)
  	{
  		log.WriteLine("Logout Email failed : " + ex.Message);
  	}
  	
  	
	usernameThread = mailFullName;	
	passwordThread = mailPassword;

    bool checkPrintLogon = true;
    // checkPrintLogon mirrors printOptionButton, treating an indeterminate state as off.
    if (printOptionButton.IsChecked == true)
    {
        checkPrintLogon = true;
    }
    else
    {
        checkPrintLogon = false;
    }
    
    // From here on the mailbox counts as logged in, so the print-function handlers may start the
    // mail thread.
    printJobActived = true;

	log.WriteLine("[login_Click]hide the login window");
    hiddenLoginWindow();

    log.WriteLine("[login_Click]create the successful login window");
    loginSuccessWindow = new loginSuccessView(mailFullName, checkPrintLogon, dict);
    border2.Child = loginSuccessWindow;

    //注册退出登录按钮的响应动作
    loginSuccessWindow.logout.Click += new RoutedEventHandler(showLoginWindow);
    // The network is reported as up because the test login has just succeeded; later updates come
    // from the mail thread.
    loginSuccessWindow.updateNetworkStatus(true, dict);

    if (checkPrintLogon)
    {
        log.WriteLine("[login_Click]begin to start download mail and print thread!");
        startMailProcessThread();
    }
    this.tabControl1.SelectedItem = this.tabItem2;
		}

    /// <summary>
    /// 隐藏登陆界面
    /// </summary>
    private void hiddenLoginWindow()
    {
        // Hides every login and IMAP control and shows border2, which holds loginSuccessView, plus
        // the getMailImmediately button; showLoginWindow reverses exactly these controls.
        label5.Visibility = Visibility.Hidden;
        label6.Visibility = Visibility.Hidden;
        label7.Visibility = Visibility.Hidden;
        label8.Visibility = Visibility.Hidden;
        button2.Visibility = Visibility.Hidden;
        button3.Visibility = Visibility.Hidden;
        mailAddressBox.Visibility = Visibility.Hidden;
        mailUserName.Visibility = Visibility.Hidden;
        passwordBox1.Visibility = Visibility.Hidden;

		label11.Visibility = Visibility.Hidden;
		label12.Visibility = Visibility.Hidden;
		label13.Visibility = Visibility.Hidden;
		imapAddressInput.Visibility = Visibility.Hidden;
		imapPortInput.Visibility = Visibility.Hidden;
		sslSeclect.Visibility = Visibility.Hidden;


        border2.Visibility = Visibility.Visible;
        getMailImmediately.Visibility = Visibility.Visible;

    }

    /// <summary>
    /// 显示登陆界面
    /// </summary>
    private void showLoginWindow(object sender, RoutedEventArgs e)
    {

        // Wired to the logout button of loginSuccessView. Restores the login form, hides the
        // logged-in panel, marks no mailbox as active, asks the mail thread to stop and clears the
        // stored credentials and password box, so a new login must pass login_Click's test again.
        // loginSuccessWindow itself is kept.
        log.WriteLine("[showLoginWindow]start");

        label5.Visibility = Visibility.Visible;
        label6.Visibility = Visibility.Visible;
        label7.Visibility = Visibility.Visible;
        label8.Visibility = Visibility.Visible;
        button2.Visibility = Visibility.Visible;
        button3.Visibility = Visibility.Visible;
        mailAddressBox.Visibility = Visibility.Visible;
        mailUserName.Visibility = Visibility.Visible;
        passwordBox1.Visibility = Visibility.Visible;

		label11.Visibility = Visibility.Visible;
		label12.Visibility = Visibility.Visible;
		label13.Visibility = Visibility.Visible;
		imapAddressInput.Visibility = Visibility.Visible;
		imapPortInput.Visibility = Visibility.Visible;
		sslSeclect.Visibility = Visibility.Visible;
		
        border2.Visibility = Visibility.Hidden;
        log.WriteLine("[showLoginWindow]UI display");

        printJobActived = false;
        RequestMailProcessStop();
        log.WriteLine("[showLoginWindow]stop mail process");
        this.usernameThread = "";
        this.passwordThread = "";
        this.passwordBox1.Password = "";

        getMailImmediately.Visibility = Visibility.Hidden;
        log.WriteLine("[showLoginWindow]exit");
    }
    #endregion configure_MailInfo

    #region control_MailProcessThread

    /// <summary>
    /// 收取邮件并打印部分：
    /// 相关线程，成员变量，相关方法的组合调用，自动完成收取邮件的操作
    /// </summary>
    private void RequestMailProcessStop()
    {
        // Asks the mail thread to stop without waiting for it: isStop ends getContentAndPrint's
        // loop at its next test, and the same flag goes to aeNetMailClass through setStopKey. The
        // tooltip is refreshed afterwards.
        log.WriteLine("[RequestMailProcessStop]start");
        this.isStop = true;
        this.aeNetMailClass.setStopKey(isStop);
        showNotificationText();
        log.WriteLine("[RequestMailProcessStop]exit");
    }

    /// <summary>
    /// Stops the mail thread for shutdown: request a stop, wait for it with Join, then fall back to
    /// Abort. A thread that is not running is left alone.
    /// </summary>
    private void shutUpMailProcessThead()
    {

        log.WriteLine("[shutUpMailProcessThead]start to kill thread");
        if (mailThread.IsAlive)
        {
            this.RequestMailProcessStop();
            try
            {
                // Join waits at most 2000 ms; a thread still busy after that, for example sleeping
                // between delete retries, is aborted.
                if (!mailThread.Join(2000))
                {
                    log.WriteLine("[shutUpMailProcessThead]Abort thread");
                    mailThread.Abort();
                }
            }
            catch (Exception e)
            {
                log.WriteLine("[shutUpMailProcessThead]Abort thread failed : " + e.Message);
            }
        }

        log.WriteLine("[shutUpMailProcessThead]end");
    }

	 /// <summary>
	 /// Clears the stop flags and starts a new mail thread only if none is alive. A Thread object
	 /// cannot be started twice, so a fresh one is created. If the old thread is still finishing a
	 /// cycle after a stop request, clearing isStop lets it carry on instead of ending, and no
	 /// second thread is started.
	 /// </summary>
	 private void startMailProcessThread()
    {	

		log.WriteLine("[startMailProcessThread]start");
        showNotificationText();
        
        this.isStop = false;
        this.aeNetMailClass.setStopKey(isStop);

        if (!mailThread.IsAlive)
        {
            log.WriteLine("[startMailProcessThread]create mailProcess thread");
            try
            {
                mailThread = new Thread(new ThreadStart(this.getContentAndPrint));
                mailThread.Name = "mailProcess";
                mailThread.Start();
            }
            catch (Exception e)
            {
                log.WriteLine("[startMailProcessThread]error: " + e.Message);
            }
        }
    }

    #endregion control_MailProcessThread

    #region proxySetting
    //获取代理服务器配置信息，只有用户点中选项框后才起作用，否则将文本框置灰，并显示之前已经存储好的相应内容
    private void getProxyValue()
    {
        // Loads the stored proxy settings into the tab and enables address, port, reset, confirm
        // and the account checkbox. User name and password are filled and enabled only when
        // proxyAccount is yes; otherwise they are disabled and keep their current text.
        // proxyAccountValue is refreshed from storage here.
        String proxyAddressValue = printInfo.GetXmlInformation("proxyAddress");
        String proxyPortStringValue = printInfo.GetXmlInformation("proxyPort");
        String proxyNameValue = printInfo.GetXmlInformation("proxyName");

        proxyAccountValue = printInfo.GetXmlInformation("proxyAccount");

        this.proxyAddressText.Text = proxyAddressValue;
        this.proxyPortText.Text = proxyPortStringValue;

        this.proxyAddressText.IsEnabled = true;
        this.proxyPortText.IsEnabled = true;
        this.proxyReset.IsEnabled = true;
        this.proxyConfirm.IsEnabled = true;
        this.anonymousCheckBox.IsEnabled = true;
        
        Console.WriteLine("\n getProxyValue  proxyAccountValue" + proxyAccountValue);
         
        if (proxyAccountValue.Equals("yes"))
        {
            anonymousCheckBox.IsChecked = true;
            this.proxyUsernameText.IsEnabled = true;
            this.proxyPasswordText.IsEnabled = true;
            this.proxyUsernameText.Text = proxyNameValue;
            this.proxyPasswordText.Password = printInfo.GetXmlInformation("proxyPassword");
        }
        else
        {
            anonymousCheckBox.IsChecked = false;
            this.proxyPasswordText.IsEnabled = false;
            this.proxyUsernameText.IsEnabled = false;
        }
        
        log.WriteLine("[getProxyValue]proxyAddress = " + proxyAddressValue);
        log.WriteLine("[getProxyValue]proxyPort = " + proxyPortStringValue);
        log.WriteLine("[getProxyValue]proxyUserName = " + proxyNameValue);
        log.WriteLine("[getProxyValue]proxyAccountValue = " + proxyAccountValue);

    }

    /// <summary>
    /// 代理服务器的设置
    /// 需要完成界面状态切换和读取xml文件的内容到成员变量中
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void proxyOpen_Click(object sender, RoutedEventArgs e)
    {
        // Handles the proxy checkbox. While isInitProxyValue is true only ticking is handled:
        // stored settings are loaded, fields enabled, the proxy pushed into aeNetMailClass,
        // proxyNotice shown and the flag cleared. Later clicks only toggle the controls and set
        // proxyOptionValue to yes or no in memory; saving happens in recordProxyValue or on
        // leaving the tab. tabControl1_SelectionChanged clears isInitProxyValue when tab index 3
        // becomes current.
        if (isInitProxyValue)
        {
            if (proxyOpenCheckBox.IsChecked == true)
            {
				getProxyValue();
                this.proxyAddressText.IsEnabled = true;
                this.proxyPortText.IsEnabled = true;
				this.proxyConfirm.IsEnabled = true;
				this.proxyReset.IsEnabled = true;
                isInitProxyValue = false;

                Console.WriteLine("\n isInitProxyValue  proxyOpen_Click proxyPassword == ******");

                // Convert.ToInt32 throws if the stored port is blank or not a number.
                this.aeNetMailClass.setProxy(true, printInfo.GetXmlInformation("proxyAddress"),
                        Convert.ToInt32(printInfo.GetXmlInformation("proxyPort")), printInfo.GetXmlInformation("proxyName"),
                        printInfo.GetXmlInformation("proxyPassword"));

                System.Windows.MessageBox.Show((string)dict["proxyNotice"]);
            }
        }
        else
        {
            if (proxyOpenCheckBox.IsChecked == true)
            {
                this.proxyAddressText.IsEnabled = true;
                this.proxyPortText.IsEnabled = true;
                
				this.proxyReset.IsEnabled = true;
				this.proxyConfirm.IsEnabled = true;
				
               this.anonymousCheckBox.IsEnabled = true;

               proxyOptionValue = "yes";

               if (proxyAccountValue.Equals("yes"))
               {
                   anonymousCheckBox.IsChecked = true;
                   this.proxyUsernameText.IsEnabled = true;
                   this.proxyPasswordText.IsEnabled = true;
                   this.proxyUsernameText.Text = printInfo.GetXmlInformation("proxyName");
                   this.proxyPasswordText.Password = printInfo.GetXmlInformation("proxyPassword");
                   Console.WriteLine("\n proxyOpen_Click proxyPassword == ******");

               }
               else
               {
                   anonymousCheckBox.IsChecked = false;
                   this.proxyPasswordText.IsEnabled = false;
                   this.proxyUsernameText.IsEnabled = false;
               }
            }
            else
            {
                // Turning the proxy off disables every proxy control, the credential boxes
                // included.
                this.proxyAddressText.IsEnabled = false;
                this.proxyPortText.IsEnabled = false;
                this.proxyReset.IsEnabled = false;
                this.proxyConfirm.IsEnabled = false;
                this.proxyPasswordText.IsEnabled = false;
                this.proxyUsernameText.IsEnabled = false;
                this.anonymousCheckBox.IsEnabled = false;

                proxyOptionValue = "no";
            }
        }
    }

    private void proxyAnonymousOn_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {

    }

    private void proxyAnonymousOff_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {

    }
    #endregion proxySetting

    #region printJobControlByRadioOption

    private void radioButton1_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {

    }

    private void radioButton2_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {

    }

    /// <summary>
    /// Click handler that sets the print function from printOptionButton. The tray submenu is set
    /// to On whatever the button's state. With the button checked, printOption on is saved and the
    /// mail thread starts if a mailbox is logged in; otherwise the function is turned off without
    /// saving. The login view is then told the new state.
    /// </summary>
    private void printFunctionOn_Click(object sender, RoutedEventArgs e)
    {
        log.WriteLine("[printFunctionOn_Click]change subMenuItem");

        subMenuItem_On.Checked = true;
        subMenuItem_Off.Checked = false;
        if (printOptionButton.IsChecked == true)
        {
            log.WriteLine("[printFunctionOn_Click]start vewPrintJob and mailProcess thread");
            printFunction = true;

            printInfo.ModifyXmlInformation("printOption", "on");

			if (printJobActived)
			{
				startMailProcessThread();
			}
         }
        else
        {
            printFunction = false;
            RequestMailProcessStop();
        }
        log.WriteLine("[printFunctionOn_Click]current PrintFunction = " + Convert.ToString(printFunction));
        Console.WriteLine("[printFunctionOn_Click]current PrintFunction = {0}",printFunction);
        if (loginSuccessWindow != null)
        {
            loginSuccessWindow.repaintFunctionInfo(printFunction,dict);
        }
    }

    /// <summary>
    /// Counterpart for the off button: sets the tray submenu to Off, and while printOptionButton is
    /// unchecked turns the function off, saves printOption off and stops the mail thread. If
    /// printOptionButton is still checked, the function stays on and the mail thread may start.
    /// </summary>
    private void printFunctionOff_Click(object sender, RoutedEventArgs e)
    {
        log.WriteLine("[printFunctionOff_Click]change subMenuItem");
        subMenuItem_Off.Checked = true;
        subMenuItem_On.Checked = false;

        if (printOptionButton.IsChecked == true)
        {
            printFunction = true;
			
			if (printJobActived)
			{
				startMailProcessThread();
			}
        }
        else
        {
            printFunction = false;
            printInfo.ModifyXmlInformation("printOption", "off");
            RequestMailProcessStop();
        }
        log.WriteLine("[radioButton1_Click]current PrintFunction =" + Convert.ToString(printFunction));
        Console.WriteLine("[radioButton2_Click]current PrintFunction = {0}", printFunction);
        if (loginSuccessWindow != null)
        {
            loginSuccessWindow.repaintFunctionInfo(printFunction,dict);
        }
    }

    #endregion printJobControlByRadioOption

    #region printJobOptionByButton

    /// <summary>
    /// Body of jobViewThread. Each pass reads the spooler through WMI, reconciles the result with
    /// printJobList and shows it on the UI thread. handleAllPrintJobHistory trims the list it
    /// receives, so the list box ends up holding only spooler jobs matched to a pending entry this
    /// program queued; with nothing queued it is emptied. The loop sleeps Global.loopToGetPrintJob
    /// between passes and ends once jobViewAlwaysWorking is cleared.
    /// </summary>
    private void viewPrintJob()
    {
        ArrayList jobs = null;
        ArrayList pages = null;
        ArrayList totalPages = null;
        ArrayList userName = null;

        log.WriteLine("[viewPrintJob]start");
        while (jobViewAlwaysWorking)
        {
            // Every pass gets new lists, so the list trimmed by handleAllPrintJobHistory is the
            // same one handed to the UI below.
            jobs = getPrintJobIdAndDocument(out pages, out totalPages,out userName);
            handleAllPrintJobHistory(jobs, pages, totalPages,userName);

            // Dispatcher.Invoke blocks this thread until the list box update has finished.
            generalPrintJobInfolist.Dispatcher.Invoke(
                              new InvokeDelegateListBox1(this.UpdateListBox1),
                               new object[] { jobs });
			Thread.Sleep(Global.loopToGetPrintJob);
        }
    }

    /// <summary>
    /// 对比所有的工作列历史，做相关处理
    /// </summary>
    /// <param name="comparejob"></param>
    /// <param name="printedPages"></param>
    /// <param name="totalPages"></param>
    private void handleAllPrintJobHistory(ArrayList comparejob, ArrayList printedPages, ArrayList totalPages,ArrayList userName)
    {
        // Reconciles one spooler snapshot with printJobList. comparejob holds JobID:Document
        // strings; the other three lists hold pages printed, total pages and owner at the same
        // index. Entries already transferred (slot 8) or deleted (slot 9) are skipped. An entry
        // found in the snapshot takes the spooler's page counts and owner and gets slot 7 set; an
        // entry seen before but now gone counts as finished and gets a grid row with result OK.
        // Finally comparejob is cut down to matched jobs.
        if (comparejob == null || printedPages == null || totalPages == null || userName == null)
        {
            return;
        }

	// An empty snapshot means no job is in the spooler, so every entry seen earlier is treated as
	// finished by handlePrintedJobSendOK.
	if(comparejob.Count == 0 || printedPages.Count == 0 
            || totalPages.Count == 0 || userName.Count == 0)
	{
		handlePrintedJobSendOK();
		return;
	}

	String comparejobValue = "";
	String printedPageValue = "";
	String totalpageValue = "";
        String userNameValue = "";

	LinkedListNode<ArrayList> handleJobHistory = null;

	// isFind[i] records whether snapshot job i matched any entry and drives the trimming at the
	// end.
	bool [] isFind = new bool[comparejob.Count];

	if(printJobList == null)
	{
		while( comparejob.Count > 0)
			comparejob.RemoveAt(0);
		return;
	}

	// With nothing queued by this program no snapshot job can match, so comparejob is emptied and
	// the list box will be cleared.
	if(printJobList.Count == 0)
	{
		while( comparejob.Count > 0)
			comparejob.RemoveAt(0);
		return;
	}
    
	Console.WriteLine(" printJobList need handle, enter");

    handleJobHistory = printJobList.First;
	while(handleJobHistory != null)
	{
		try{
            //在队列中已经删除或者已经添加打印过的，那么需要检查之后的内容
            if (handleJobHistory.Value[8].ToString().Equals("true") ||
                handleJobHistory.Value[9].ToString().Equals("true"))
            {
                // Advancing here before continue is needed because continue skips the advance at
                // the bottom of the loop.
                handleJobHistory = handleJobHistory.Next;
                Console.WriteLine("isExisted or finded in handleAllPrintJobHistory");
                continue;
            }
            Boolean finded = false;
			// The first snapshot job whose string contains the entry's key wins; later jobs are
			// not checked for this entry.
			for(int i = 0 ; i < comparejob.Count; i++)
			{

				comparejobValue = (String)comparejob[i];
				printedPageValue = (String)printedPages[i];
				totalpageValue = (String)totalPages[i];
                userNameValue = (String)userName[i];

				Console.WriteLine("check {0} comparejob = " + comparejobValue,i);
				finded = handleSinglePrintJobHistory(handleJobHistory,comparejobValue,printedPageValue, totalpageValue,userNameValue);
				if(true == finded)
				{
					Console.WriteLine("handle ALL Job find joblist in all printer jobs");
					//已经找到这个工作列，那么将entered 改成true ,同时isFind中将位置的值设置成true，后面删除；
					handleJobHistory.Value[7] = "true";
					isFind[i] = true;
					break;
				}
			}
			if(false ==finded)
			{
                Console.WriteLine("handle ALL Job not find joblist in all printer jobs");
				// Slot 7 true means the job was seen in the spooler earlier, so its absence now
				// counts as completion; slot 4 is set to slot 5 so the recorded printed pages
				// equal the total.
				if((String)(handleJobHistory.Value[7]) == "true" && (String)(handleJobHistory.Value[9]) == "false")
				{
					Console.WriteLine("Add job to gridView!!!!");
					lock(this)
					{
						handleJobHistory.Value[8] = "true";
						handleJobHistory.Value[4] = handleJobHistory.Value[5];
					}
                    
        			ArrayList viewHandleJobStatusWithResult = new ArrayList();
        			viewHandleJobStatusWithResult.Add(handleJobHistory.Value[10]);
        			viewHandleJobStatusWithResult.Add(handleJobHistory.Value[1]);
        			viewHandleJobStatusWithResult.Add(handleJobHistory.Value[6]);
        			viewHandleJobStatusWithResult.Add(handleJobHistory.Value[2]);

                    // Pages shown are total pages times copies: 3 pages in slot 5 with 2 copies in
                    // slot 11 give 6. If either slot fails to convert, the raw total from slot 5
                    // is shown instead.
                    int finalPrintPages = 1;//最终应该打印的页数
                    Boolean isCalTimesError = false;//获取值是否有错误
                    try
                    {
                        int printPageNumber = Convert.ToInt32(handleJobHistory.Value[5]);
                        int printCopiesNumber = Convert.ToInt32(handleJobHistory.Value[11]);
                        finalPrintPages = printPageNumber * printCopiesNumber;
                    }
                    catch(Exception e)
                    {
                        log.WriteLine("[handleAllPrintJobHistory]error: "+e.Message);
                        isCalTimesError = true;
                    }
                    
                    if (isCalTimesError)
                    {
                        viewHandleJobStatusWithResult.Add(handleJobHistory.Value[5]);
                    }
                    else
                    {
                        viewHandleJobStatusWithResult.Add(finalPrintPages.ToString());
                    }

        			viewHandleJobStatusWithResult.Add(handleJobHistory.Value[3]);
        			viewHandleJobStatusWithResult.Add("OK");
        			// The row goes through view's dispatcher because this runs on the viewer
        			// thread; the XML write happens later in the recorder thread once it sees slot
        			// 8.
        			view.Dispatcher.Invoke(
                                          new InvokeDelegate(this.UpdateGridView),
                                           new object[] { viewHandleJobStatusWithResult });
				}
			}
        }catch(Exception e)
        {
             log.WriteLine("[handleAllPrintJobHistory]err: " + e.Message);
        }
		handleJobHistory = handleJobHistory.Next;
	}

	int deletedJobHistoryNumber = 0;
	if(isFind.Length == comparejob.Count)
	{
		// Removes unmatched jobs in place. i indexes comparejob after removals while i plus
		// deletedJobHistoryNumber indexes isFind. For flags true, false, true: index 1 is removed,
		// i steps back, and the next test reads isFind[2] for what is now comparejob[1], which is
		// kept.
		for(int i = 0 ; i + deletedJobHistoryNumber < isFind.Length ; i++)
		{
			if(isFind[i+deletedJobHistoryNumber] == false)
			{
				comparejob.RemoveAt(i);
				deletedJobHistoryNumber++;
				i--;
			}
		}
    }
}

     /// <summary>
     /// 对比所有工作列历史，做相关处理
     /// </summary>
     private void handlePrintedJobSendOK()
     {

	// Used when the spooler snapshot is empty. Every pending entry that was seen in the spooler
	// earlier (slot 7 true) is marked transferred in slot 8, with printed pages set to the total,
	// and a grid row with result OK is sent to the UI. Entries never seen in the spooler stay
	// pending.
	LinkedListNode<ArrayList> handleJobHistory = null;
	if(printJobList == null)
	{
		return;
	}

	if(printJobList.Count == 0)
	{
		return;
	}

    handleJobHistory = printJobList.First;

	while(handleJobHistory != null)
	{
		try{
		  //在队列中已经删除或者已经添加打印过的，那么需要检查之后的内容
            if (handleJobHistory.Value[8].ToString().Equals("true") ||
                handleJobHistory.Value[9].ToString().Equals("true"))
            {
                // Same advance-before-continue rule as in handleAllPrintJobHistory.
                handleJobHistory = handleJobHistory.Next;
                Console.WriteLine("isExisted or finded");
                continue;
            }
			
			if((String)(handleJobHistory.Value[7]) == "true")
			{
				Console.WriteLine("isFind");
                lock (this)
                {
				    handleJobHistory.Value[8] = "true";
				    handleJobHistory.Value[4] = handleJobHistory.Value[5];
                }
    
			    ArrayList viewHandleJobStatusWithResult = new ArrayList();
			    viewHandleJobStatusWithResult.Add(handleJobHistory.Value[10]);
			    viewHandleJobStatusWithResult.Add(handleJobHistory.Value[1]);
			    viewHandleJobStatusWithResult.Add(handleJobHistory.Value[6]);
			    viewHandleJobStatusWithResult.Add(handleJobHistory.Value[2]);

                int finalPrintPages = 1;//最终应该打印的页数
                Boolean isCalTimesError = false;//获取值是否有错误
                try
                {
                        int printPageNumber = Convert.ToInt32(handleJobHistory.Value[5]);
                        int printCopiesNumber = Convert.ToInt32(handleJobHistory.Value[11]);
                        finalPrintPages = printPageNumber * printCopiesNumber;
                }
                catch (Exception e)
                {
                    log.WriteLine("[handlePrintedJobSendOK]error: " + e.Message);
                    isCalTimesError = true;
                }
                    
                if (isCalTimesError)
                {
                    viewHandleJobStatusWithResult.Add(handleJobHistory.Value[5]);
                }
                else
                {
                    viewHandleJobStatusWithResult.Add(finalPrintPages.ToString());
                }
                viewHandleJobStatusWithResult.Add(handleJobHistory.Value[3]);
				viewHandleJobStatusWithResult.Add("OK");
				view.Dispatcher.Invoke(
                                          new InvokeDelegate(this.UpdateGridView),
                                           new object[] { viewHandleJobStatusWithResult });
			}
		}catch(Exception e)
		{
			log.WriteLine("[handlePrintedJobSendOK]error: " + e.Message);
		}
		handleJobHistory = handleJobHistory.Next;
	}
	
}

     /// <summary>
     /// 一个工作列的对比操作
     /// </summary>
     /// <param name="handleJob"></param>
     /// <param name="comparejob"></param>
     /// <param name="printedpage"></param>
     /// <param name="totalpage"></param>
     private Boolean handleSinglePrintJobHistory( LinkedListNode<ArrayList> handleJob, String comparejob, String printedpage,String totalpage,String username)
     {
	  // Decides by substring whether one spooler job belongs to one entry: the key in slot 0,
	  // jobId_attachment, must occur in the JobID:Document string. For key 12_report.doc the
	  // spooler string 57:12_report.doc matches. On a match slots 4, 5 and 6 take the spooler's
	  // printed pages, total pages and owner under lock(this), and true is returned.
	  Boolean isFind = false;

	 Console.WriteLine("handleSinglePrintJobHistory = " + handleJob.Value[0].ToString());
	 Console.WriteLine("comparejob = " + comparejob);
	if(comparejob.Contains(handleJob.Value[0].ToString()))
	{
		  lock(this)
		  {	
				handleJob.Value[4] = printedpage;
				handleJob.Value[5] = totalpage;
                handleJob.Value[6] = username; 
		  }
		 Console.WriteLine("handleSinglePrintJobHistory isFind in joblist");
		isFind = true; 
	 }
	 else
	 {
		Console.WriteLine("handleSinglePrintJobHistory is not Find in joblist");
	 }
	 return isFind;

    }

     /// <summary>
     /// Body of recordJobToHDD. It writes finished entries about once per
     /// Global.loopToWritePrintJob of sleep time but sleeps in Global.everyPart slices, so a
     /// cleared jobViewAlwaysWorking is noticed within one slice and shutUpRecordPrintJobThead's
     /// Join can return. The counter starts at its limit, so the first write happens at once; with,
     /// say, 10000 and 500 the limit is 20 slices.
     /// </summary>
     private void recordPrintJobToHDDXML()
     {
	 int recortPrintToHDDBaseTime = Global.loopToWritePrintJob/Global.everyPart;
	 int PrintJobSleepCounter = recortPrintToHDDBaseTime;

	 log.WriteLine("[recordPrintJobToHDDXML]start");
     while(jobViewAlwaysWorking)
     {
	 if(PrintJobSleepCounter >= recortPrintToHDDBaseTime)
	 {
		PrintJobSleepCounter = 0;
		handleAllPrintJobToHDD();

	 }
	 else
	 {
	 	Thread.Sleep(Global.everyPart);
		PrintJobSleepCounter++;
	 }
     }
     log.WriteLine("[recordPrintJobToHDDXML]exit");
     }
		//读取printJobList中已删除或已完成的队列数据写入至xml文件中
     private void handleAllPrintJobToHDD()
     {
	 // Moves completed entries out of printJobList. Slot 9 true yields a record with result
	 // Delete, slot 8 true one with result OK; both are removed under lock(this), pending entries
	 // stay. Records are collected first and written afterwards by writeXmlDataToHDDfile, outside
	 // the lock. Record order: time queued, mail date, owner, attachment name, pages times copies,
	 // size, result.
	 LinkedListNode<ArrayList> handleJobHistory = null;
	 LinkedListNode<ArrayList> deleteJobHistory = null;

	 LinkedList<ArrayList> infoList = new LinkedList<ArrayList>();

	 if(printJobList != null)
         {
            handleJobHistory = printJobList.First;
         }
         else
	     {
		     return;
	     }

	 while(handleJobHistory != null)
	 {
		try{
            ArrayList info = new ArrayList();
            if (handleJobHistory.Value[9].ToString().Equals("true"))
            {
	     		info.Add(handleJobHistory.Value[10].ToString());
	     		info.Add(handleJobHistory.Value[1].ToString());
	     		info.Add(handleJobHistory.Value[6].ToString());
	     		info.Add(handleJobHistory.Value[2].ToString());

                int finalPrintPages = 1;//最终应该打印的页数
                Boolean isCalTimesError = false;//获取值是否有错误
                try
                {
                      int printPageNumber = Convert.ToInt32(handleJobHistory.Value[5]);
                      int printCopiesNumber = Convert.ToInt32(handleJobHistory.Value[11]);
                      finalPrintPages = printPageNumber * printCopiesNumber;
                }
                catch (Exception e)
                {
                    log.WriteLine("[handleAllPrintJobToHDD]isDeleted case error: " + e.Message);
                    isCalTimesError = true;
                }
                    
                if (isCalTimesError)
                {
                    info.Add(handleJobHistory.Value[5]);
                }
                else
                {
                    info.Add(finalPrintPages.ToString());
                }

	     		info.Add(handleJobHistory.Value[3].ToString());
	     		info.Add("Delete");


                Console.WriteLine("[handleAllPrintJobToHDD]for deleted cases");
                lock (this)
                {
                    // The next node is fetched before Remove because a removed node no longer
                    // links to the rest of the list.
                    deleteJobHistory = handleJobHistory;
                    handleJobHistory = handleJobHistory.Next;
                    printJobList.Remove(deleteJobHistory);
                }
                infoList.AddLast(info);

             }
             else if (handleJobHistory.Value[8].ToString().Equals("true"))
             {
                info.Add(handleJobHistory.Value[10].ToString());
                info.Add(handleJobHistory.Value[1].ToString());
                info.Add(handleJobHistory.Value[6].ToString());
                info.Add(handleJobHistory.Value[2].ToString());

                int finalPrintPages = 1;//最终应该打印的页数
                Boolean isCalTimesError = false;//获取值是否有错误
                try
                {
                        int printPageNumber = Convert.ToInt32(handleJobHistory.Value[5]);
                        int printCopiesNumber = Convert.ToInt32(handleJobHistory.Value[11]);
                        finalPrintPages = printPageNumber * printCopiesNumber;
                }
                catch (Exception e)
                {
                    log.WriteLine("[handleAllPrintJobToHDD]OK case error: " + e.Message);
                    isCalTimesError = true;
                }
                    
                if (isCalTimesError)
                {
                    info.Add(handleJobHistory.Value[5]);
                }
                else
                {
                    info.Add(finalPrintPages.ToString());
                }
                
                info.Add(handleJobHistory.Value[3].ToString());
                info.Add("OK");
                lock (this)
                {
                    deleteJobHistory = handleJobHistory;
                    handleJobHistory = handleJobHistory.Next;
                    printJobList.Remove(deleteJobHistory);
                }
                infoList.AddLast(info);

                Console.WriteLine("[handleAllPrintJobToHDD]for isExisted cases");
            }
            else
            {
                Console.WriteLine("[handleAllPrintJobToHDD]other cases");
                handleJobHistory = handleJobHistory.Next;
            }

        }catch(Exception e)
		{
			log.WriteLine("[handleAllPrintJobToHDD]get print job info error: " + e.Message);
		}

	 }

         writeXmlDataToHDDfile(infoList);
     }

     /// <summary>
     /// Appends each record to the history file through a new xmlOperate per record. A failed write
     /// is logged and the loop moves on, so that record is dropped while the rest are still
     /// written.
     /// </summary>
     private void writeXmlDataToHDDfile(LinkedList<ArrayList> infoList)
     {
         LinkedListNode<ArrayList> handleJobHistory = null;
         if (infoList != null)
         {
             handleJobHistory = infoList.First;
         }
         else
         {
             return;
         }
         while (handleJobHistory != null)
         {
             log.WriteLine("[writeXmlDataToHDDfile]write to xml");
             xmlOperate operateXmlHDD = new xmlOperate();
             try
             {
                 operateXmlHDD.addDataToXmlFile(handleJobHistory.Value);
             }
             catch (Exception e)
             {
                 log.WriteLine("[writeXmlDataToHDDfile]write to xml error: " + e.Message);
             }
             handleJobHistory = handleJobHistory.Next;
         }
     }

     /// <summary>
     /// Stops the viewer thread: clears the shared run flag, waits up to 2000 ms, then aborts.
     /// Clearing jobViewAlwaysWorking also ends the recorder loop, which shutUpRecordPrintJobThead
     /// then waits for.
     /// </summary>
     private void shutUpGetPrintJobThead()
     {
	 log.WriteLine("[shutUpGetPrintJobThead]enter");
     if (jobViewThread.IsAlive)
     {
         this.jobViewAlwaysWorking = false;
	     try{
                if (!jobViewThread.Join(2000))
                {
					log.WriteLine("[shutUpGetPrintJobThead]abort jobViewThread");
                    jobViewThread.Abort();
                }
            }
            catch (Exception e)
            {
				log.WriteLine("[shutUpGetPrintJobThead]abort jobViewThread error: " + e.Message);
            }
    }
	log.WriteLine("[shutUpGetPrintJobThead]exit");
    }

     /// <summary>
     /// Same pattern for the recorder thread; the flag may already have been cleared by
     /// shutUpGetPrintJobThead. A pass that is already writing history can finish if it takes less
     /// than the 2000 ms Join.
     /// </summary>
     private void shutUpRecordPrintJobThead()
     {
	 log.WriteLine("[shutUpRecordPrintJobThead]enter");
	 if(recordJobToHDD.IsAlive)
	 {
	 this.jobViewAlwaysWorking = false;
		try{
			if(!recordJobToHDD.Join(2000))
			{
				log.WriteLine("[shutUpRecordPrintJobThead]abort recordJobToHDD thread");
				recordJobToHDD.Abort();
			}
		}catch(Exception e)
		{
			log.WriteLine("[shutUpRecordPrintJobThead]abort recordJobToHDD thread error: "+e.Message);
		}	
	 }
	 log.WriteLine("[shutUpRecordPrintJobThead]exit");
     }

     /// <summary>
     /// Starts a new recorder thread when none is alive, with a fresh Thread object since a
     /// finished one cannot be restarted. Window_Closing also calls it to resume after a cancelled
     /// close.
     /// </summary>
     private void startRecordPrintJobThread()
     {
     	log.WriteLine("[startRecordPrintJobThread]enter");
     	if (!recordJobToHDD.IsAlive)
     	{
		log.WriteLine("[startRecordPrintJobThread]create recordJobToHDD thread ");

     		try
     		{
     			recordJobToHDD = new Thread( new ThreadStart(this.recordPrintJobToHDDXML));
     			recordJobToHDD.Name = "recordJobProcess";
     			recordJobToHDD.Start();
     		}
     		catch (Exception e)
     		{
     			log.WriteLine("[startRecordPrintJobThread]start recordJobToHDD thread error: " + e.Message);
     		}
     	}
	log.WriteLine("[startRecordPrintJobThread]exit");
     }

     /// <summary>
     /// Creates the three worker Thread objects without starting them, so every later IsAlive test
     /// has an object to look at. The start helpers replace them with fresh objects when they start
     /// a thread.
     /// </summary>
     private void initialThread()
     {
        log.WriteLine("[initialThread]start");
        try
        {
            jobViewThread = new Thread(new ThreadStart(this.viewPrintJob));
            jobViewThread.Name = "viewPrintJob";
        }
	    catch(Exception e)
	    {
		    log.WriteLine("[initialThread]create jobViewThread error = "+e.Message);
	    }

  	 
     	  try
     	  {
     	  	mailThread = new Thread(new ThreadStart(this.getContentAndPrint));
     	  	mailThread.Name = "mailProcess";
		  }
		  catch(Exception e)
	          {
		  	log.WriteLine("[initialThread]create mailThread error = "+e.Message);
	  	  }

	   try{
    	  	  recordJobToHDD = new Thread(new ThreadStart(this.recordPrintJobToHDDXML));
		      recordJobToHDD.Name = "recordJobProcess";
	   	  }
		  catch(Exception e)
	  	  {
		  	log.WriteLine("[initialThread]create recordJobToHDD error = "+e.Message);
		  }
    	
        log.WriteLine("[initialThread]end");

    }

	/// <summary>
	/// Starts a new viewer thread when none is alive; called from the constructor and after a
	/// cancelled close.
	/// </summary>
	private void startViewPrintjobThread()
    {
        log.WriteLine("[startViewPrintjobThread]enter");
        if(!jobViewThread.IsAlive)
        {
            log.WriteLine("[startViewPrintjobThread]create new thread");

            try
            {
                jobViewThread = new Thread(new ThreadStart(this.viewPrintJob));
                jobViewThread.Name = "viewPrintJob";
                jobViewThread.Start();
            }
            catch (Exception e)
            {
                log.WriteLine("[startViewPrintjobThread]start error: " + e.Message);
            }
        }
        log.WriteLine("[startViewPrintjobThread]exit");
    }

    #endregion printJobOptionByButton
    
    #region printJobViewWindow
    /// <summary>
    /// 清空打印队列显示lis和文本 的内容
    /// </summary>
    private void clearUpJobViewOnListBoxAndTextBox()
    {
	// Empties the spooler list box and the detail text; used when a viewer pass leaves no matched
	// jobs.
	detailPrintJobInfoBox.Text = "";
        try
        {
            generalPrintJobInfolist.Items.Clear();
        }
        catch (Exception e)
        {
            log.WriteLine("[clearUpJobViewOnListBoxAndTextBox]clear generalPrintJobInfolist error: " + e.Message);
        }
    }
    /// <summary>
    /// 更新打印队列
    /// </summary>
    /// <param name="input"> 正在被打印的打印队列</param>
    public void UpdateListBox1(ArrayList input)
    {
        // Runs on the UI thread with the trimmed spooler list from viewPrintJob. It first
        // refreshes the detail text of the selected job. If the new list equals the shown one item
        // by item, nothing is touched and the selection survives; otherwise the list is rebuilt,
        // the previously selected text is selected again if still present, and the detail text is
        // cleared when it is not.
        if (input == null ||input.Count == 0)
        {
            clearUpJobViewOnListBoxAndTextBox();
            return;
        }

        checkAndShowTextBoxOfPrintDetailJob();

        // Same count and same strings in the same order means nothing changed; the first
        // difference breaks out and forces a rebuild.
        if (input.Count == generalPrintJobInfolist.Items.Count)
        {
            Boolean sameFlag = false;
            for (int i = 0; i < input.Count; i++)
            {
                String inputValue = input[i].ToString();
                String existValue = generalPrintJobInfolist.Items[i].ToString();
                try
                {
                    if (inputValue.Equals(existValue, StringComparison.CurrentCulture))
                    {
                        sameFlag = true;
                    }
                    else
                    {
                        sameFlag = false;
                        break;
                    }
                }
                catch (Exception e)
                {
                    log.WriteLine("[UpdateListBox1]equal function error1: " + e.Message);
                }
            }
            if (sameFlag == true)
            {
                return;
            }
        }
       
        int oldIndex = generalPrintJobInfolist.SelectedIndex;

        String oldSelectedItem = null;

        if (oldIndex != -1)
        {
            oldSelectedItem = (String)generalPrintJobInfolist.Items[oldIndex];
        }
        else
        {
            detailPrintJobInfoBox.Text = "";
        }

        // Clearing the items resets SelectedIndex, which is why the old selection was saved as
        // text beforehand.
        generalPrintJobInfolist.Items.Clear();

        Boolean refind = false;

        for (int i = 0 ; i < input.Count; i++)
        {
            generalPrintJobInfolist.Items.Add(input[i].ToString());

            if (oldSelectedItem != null)
            {
                try{
                    if (input[i].ToString().Equals(oldSelectedItem, StringComparison.CurrentCulture))
                    {
                        generalPrintJobInfolist.SelectedIndex = i;
                        refind = true;
                    }
                }
                catch(Exception e)
                {
                    log.WriteLine("[UpdateListBox1]equal function error2: " + e.Message);
                }
            }
        }

        if (!refind)
        {
            detailPrintJobInfoBox.Text = "";
        }
    }

    /// <summary>
    /// 检查相应的打印队列显示条目，并显示文本
    /// </summary>
    private void checkAndShowTextBoxOfPrintDetailJob()
    {
        // Rebuilds the detail text for the selected job from a fresh WMI query and writes it only
        // when it differs, so the text box is not reset on every viewer pass. Status strings are
        // mapped by substring: Degraded to stopped, UNKNOWN to waiting, OK to printed, Starting to
        // printing; anything else is shown as it is.
        ManagementObject job = GetSelectedJob();
        if (job == null)
            return;
        String tmpStatus = "";
        String strStatus = null;
        

        if (job["Status"] != null)
        {
            strStatus = job["Status"].ToString();
            if (strStatus.Contains("Degraded"))
            {
                tmpStatus = (string)dict["stopped"];
            }
            else if (strStatus.Contains("UNKNOWN"))
            {
                tmpStatus = (string)dict["waiting"];
            }
            else if (strStatus.Contains("OK"))
            {
                tmpStatus = (string)dict["printed"];
            }
            else if (strStatus.Contains("Starting"))
            {
                tmpStatus = (string)dict["printing"];
            }
            else
            {
                tmpStatus = strStatus;
            }
        }

        String desc = (string)dict["printDocName"] + ": ";
        desc += job["Document"].ToString();
        desc += Environment.NewLine;
        desc += (string)dict["drivername"] + ": ";
        desc += job["DriverName"].ToString();
        desc += Environment.NewLine;
        desc += (string)dict["printstatus"] + ": ";
        desc += tmpStatus;
        desc += Environment.NewLine;
        desc += dict["printUser"] + ": ";
        desc += job["Owner"].ToString();
        desc += Environment.NewLine;
        desc += (string)dict["pagePrinted"] + ": ";
        desc += job["PagesPrinted"].ToString();
        desc += Environment.NewLine;
        desc += dict["totalPrinted"] + ": ";
        desc += job["TotalPages"].ToString();

        if (job["TimeSubmitted"] != null)
        {
            desc += Environment.NewLine;
            desc += dict["printTime"] + ": ";
            desc += job["TimeSubmitted"];
        }
        if (job["Size"] != null)
        {
            desc += Environment.NewLine;
            int sizeInBytes = 0;
            try
            {
                sizeInBytes = Convert.ToInt32(job["Size"]);
            }
            catch (Exception e)
            {
                log.WriteLine("[checkAndShowTextBoxOfPrintDetailJob]size convert error: " + e.Message);
            }
            // Bytes become kilobytes rounded to two places: 1000 bytes give 0.9765625, shown as
            // 0.98KB.
            double sizeInKB = sizeInBytes / 1024.0;
            sizeInKB = ToHalfAdjust(sizeInKB, 2);
            desc += dict["size"] + ": ";
            desc += sizeInKB.ToString() + "KB";
        }
        if (!detailPrintJobInfoBox.Text.Equals(desc,StringComparison.CurrentCulture))
        {
            detailPrintJobInfoBox.Text = desc;
        }
    }

    /// <summary>
    /// 获取正在被打印的打印队列中的 JobID 以及相应的打印文件的名字
    /// </summary>
    /// <param name="pagesPrinted"> 打印文件已打印页数</param>
    /// <param name="totalPages">打印文件总页数</param>
    /// <returns></returns>
    private ArrayList getPrintJobIdAndDocument(out ArrayList pagesPrinted, out ArrayList totalPages,out ArrayList printUsername)
    {
        // Reads every spooler job through WMI into four parallel lists: JobID:Document strings,
        // pages printed, total pages and owner, all at the same index for the same job. Job 57
        // printing 12_report.doc adds 57:12_report.doc to the first list. A query failure is
        // logged and whatever was collected so far is returned.
        ArrayList jobs = new ArrayList();
        pagesPrinted = new ArrayList();
        totalPages = new ArrayList();
        printUsername = new ArrayList();
        try
        {
            String wqlQuery = "SELECT * FROM Win32_PrintJob";
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(wqlQuery);
            ManagementObjectCollection jobCollection = searcher.Get();
  
            foreach (ManagementObject job in jobCollection)
            {
                jobs.Add(job["JobID"].ToString() + ":" + job["Document"].ToString());
                pagesPrinted.Add(job["PagesPrinted"].ToString());
                totalPages.Add(job["TotalPages"].ToString());
                printUsername.Add(job["Owner"].ToString());
                
    
            }
        }catch(Exception e)
	    {
		    log.WriteLine("[getPrintJobIdAndDocument]error: " + e.Message);
		    return jobs;
	    }

        return jobs;
    }

    #endregion printJobViewWindow
    
    #region printJobProcessFunction
    /// <summary>
    /// 获取打印列表中已选择的工作列
    /// </summary>
    /// <returns>已选中的工作列</returns>
    private ManagementObject GetSelectedJob()
    {
        // Maps the selected list entry back to a live spooler job. The text before the first colon
        // is the JobID, 57 for 57:12_report.doc; it is converted to an int, used in a
        // Win32_PrintJob query, and the first result is returned. An entry without a colon, a
        // non-numeric id or a failed query is logged and gives null.
        if (generalPrintJobInfolist.SelectedIndex == -1)
            return null;

        try
        {
            String s = (string)generalPrintJobInfolist.Items[generalPrintJobInfolist.SelectedIndex];
            String jobId = s.Substring(0, s.IndexOf(":"));

            Console.WriteLine("[GetSelectedJob]select jobId = " + jobId);

            int jobIdNumber = Convert.ToInt32(jobId);
            String wqlQuery = "SELECT * FROM Win32_PrintJob WHERE JobID='" + jobIdNumber + "'";
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(wqlQuery);
            ManagementObjectCollection jobCollection = searcher.Get();
  
            System.Collections.IEnumerator e = jobCollection.GetEnumerator();
            e.MoveNext();
            return (ManagementObject)e.Current;
        }
        catch (Exception e)
        {
            log.WriteLine("[GetSelectedJob]error: " + e.Message);
            return null;
        }
    }

    /// <summary>
    /// 显示打印的文档信息
    /// </summary>
    private void printJob_Selected(object sender, SelectionChangedEventArgs e)
    {
        // Selection handler for the spooler list; builds the same kind of detail text as
        // checkAndShowTextBoxOfPrintDetailJob and always writes it. Here OK maps to printing and
        // Starting has no mapping of its own.
        log.WriteLine("[printJob_Selected]start to get job");
        ManagementObject job = GetSelectedJob();
        if (job == null)
        {
            log.WriteLine("[printJob_Selected]get job null!");
            return;
        }
        String tmpStatus = "";
        String strStatus = null;
        if (job["Status"] != null)
        {
            strStatus = job["Status"].ToString();
            if (strStatus.Contains("Degraded"))
            {
                tmpStatus = (string)dict["stopped"];
            }
            else if (strStatus.Contains("UNKNOWN"))
            {
                tmpStatus = (string)dict["waiting"];
            }
            else if (strStatus.Contains("OK"))
            {
                tmpStatus = (string)dict["printing"];
            }
            else
            {
                tmpStatus = strStatus;
            }
        }
        String desc = (string)dict["printDocName"] + ": ";
        desc += job["Document"].ToString();
        desc += Environment.NewLine;
        desc += (string)dict["drivername"] + ": ";
        desc += job["DriverName"].ToString();
	    desc += Environment.NewLine;
	    desc += (string)dict["printstatus"] + ": ";
        desc += tmpStatus;
        desc += Environment.NewLine;
        desc += dict["printUser"] + ": ";
        desc += job["Owner"].ToString();
        desc += Environment.NewLine;
        desc += (string)dict["pagePrinted"] + ": ";
        desc += job["PagesPrinted"].ToString();
        desc += Environment.NewLine;
        desc += dict["totalPrinted"] + ": ";
        desc += job["TotalPages"].ToString();

        if (job["TimeSubmitted"] != null)
        {
            desc += Environment.NewLine;
            desc += dict["printTime"] + ": ";
            desc += job["TimeSubmitted"];
        }
        if (job["Size"] != null)
        {
            desc += Environment.NewLine;
            int sizeInBytes = 0;
            try
            {
                sizeInBytes = Convert.ToInt32(job["Size"]);
            }
            catch (Exception expt)
            {
                log.WriteLine("[printJob_Selected]Convert size to int32 type error: " + expt.Message);
                log.WriteLine("[printJob_Selected]job[\"Size\"] = " + job["Size"].ToString());
            }
            double sizeInKB = sizeInBytes / 1024.0;
            sizeInKB = ToHalfAdjust(sizeInKB, 2);
            desc += dict["size"] + ": ";
            desc += sizeInKB.ToString()+"KB";
        }
        detailPrintJobInfoBox.Text = desc;
        log.WriteLine("[printJob_Selected]jobInfo" + desc);
        log.WriteLine("[printJob_Selected]end");
	
    }
    /// <summary>
    /// Rounds to iDigits decimals with halves going away from zero: scale by 10 to the power
    /// iDigits, add or subtract 0.5, floor or ceiling, scale back. With two digits 0.125 gives 0.13
    /// and -0.125 gives -0.13; zero takes the else branch and stays zero.
    /// </summary>
    public static double ToHalfAdjust(double dValue, int iDigits)
    {
        double dRich = Math.Pow(10, iDigits);
        if (dValue > 0)
        {
            return Math.Floor((dValue * dRich) + 0.5) / dRich;
        }
        else
        {
            return Math.Ceiling((dValue * dRich) - 0.5) / dRich;
        }
    }
    /// <summary>  
    /// 操作打印历史的TableLayout的
    /// 输入参数对应显示在表格中的每一列的值
    /// </summary>  
    public void UpdateGridView(ArrayList input)
    {
        // Adds one row to the history grid. It must run on the UI thread, which is why worker
        // threads reach it through Dispatcher.Invoke with InvokeDelegate.
        view.addValueToGrid(input);
    }

    /// <summary>  
    ///  获取邮件并打印功能线程函数流程
    ///  1：登陆邮箱
    ///  2：从固定邮箱里下载所有主题匹配Global.matchSubject的邮件
    ///  3：注销邮箱
    ///  4：根据下载邮件列表信息内容顺序打印文件，打印设置来自下载的xml配置文件，不存在则使用默认打印设置
    ///  5：打印完成后，需要删除附件的保存路径
    /// </summary>  
    private void getContentAndPrint()
    {
        // Body of mailThread. Each cycle logs in, downloads every mail whose subject matches
        // Global.matchSubject, logs out, then prints each mail's attachments on the default
        // printer and deletes its save folder. Cycles repeat every time-setting seconds, falling
        // back to Global.loopToGetMail when the setting is unusable; waiting happens in
        // Global.everyPart slices, so getMailImmediatelyFlag can cut it short and isStop is
        // noticed between cycles.
        int getMailLoopTime = Global.loopToGetMail;
        try
        {
            // The stored time is in seconds, so 300 becomes 300000 ms; a zero or negative result,
            // or a value that fails to convert, keeps Global.loopToGetMail.
            getMailLoopTime = Convert.ToInt32(printInfo.GetXmlInformation("time")) * 1000;
            if (getMailLoopTime <= 0)
                getMailLoopTime = Global.loopToGetMail;
        }
        catch (Exception e)
        {
            log.WriteLine("[getContentAndPrint]can not get time, error: " + e.Message);
        }

        Console.WriteLine("\n\n\n\n\n\n Base Time == %d", getMailLoopTime / 1000);

        // Number of everyPart slices per cycle; the counter starts full so the first fetch happens
        // right after the thread starts.
        int getMailBaseTime = getMailLoopTime / Global.everyPart;
        int getMailSleepCounter = getMailBaseTime;

        while(!isStop)
        {	//这个循环主要负责几个小时获取一次邮件并打印

            if (getMailSleepCounter >= getMailBaseTime || getMailImmediatelyFlag == true)
            {
                getMailSleepCounter = 0;

                // Parameters are reapplied each cycle so the thread uses the credentials and
                // server details currently in effect.
                aeNetMailClass.setParameter(SelectedIndexThread, usernameThread, passwordThread, mailInfoForOther);

                // Marks a cycle in progress so getMailClick reports that a fetch is already
                // running.
                getMailImmediatelyFlag = true;
                String loginMailError = null;
                int loginMailboxErr = 0;

                /////////////////////////////////////////////////////////////////////////////////////////////////
                /// 登陆邮箱
                /// 
                try
                {
                    aeNetMailClass.loginImapServer();
                    loginMailboxErr = 0;

                    if (loginSuccessWindow != null)
                    {
                        Boolean networkStatus = true;
                        loginSuccessWindow.Dispatcher.Invoke(
                                            new InvokeNetWorkDelegate(this.UpdateNetWorkStatus),
                                            new object[] { networkStatus });
                    }
                }
                catch (Exception e)
                {
                    loginMailError = e.Message;
                    loginMailboxErr = -1;

                    log.WriteLine("[getContentAndPrint]download mail thrread ----- error : " + loginMailError);
                    Boolean networkStatus = false;
                    loginSuccessWindow.Dispatcher.Invoke(
                                      new InvokeNetWorkDelegate(this.UpdateNetWorkStatus),
                                      new object[] { networkStatus });
                }

                // After a failed login the counter is already zero and the flag is cleared, so the
                // next attempt waits a full interval unless the user asks for one.
                if (loginMailboxErr != 0)
                {
                    Console.WriteLine("[Login Fail ]  ");
                    getMailImmediatelyFlag = false;
                    continue;
                }
                ///////////////////////////////////////////////////////////////////////////////////////////////

                /// 下载匹配的文件
                ArrayList mailInfo = null;
                try
                {
                    // If the download fails, mailInfo stays null; the cycle still logs out and
                    // then prints nothing.
                    mailInfo = aeNetMailClass.downloadAllMatchedMail(Global.matchSubject);

                    if (loginSuccessWindow != null)
                    {
                        Boolean networkStatus = true;
                        loginSuccessWindow.Dispatcher.Invoke(
                                            new InvokeNetWorkDelegate(this.UpdateNetWorkStatus),
                                            new object[] { networkStatus });
                    }
                }
                catch (Exception downloadError)
                {
                     log.WriteLine("[getContentAndPrint]download mail error: " + downloadError.Message);
                    Boolean networkStatus = false;
                    loginSuccessWindow.Dispatcher.Invoke(
                                      new InvokeNetWorkDelegate(this.UpdateNetWorkStatus),
                                      new object[] { networkStatus });
                }

                ///注销用户名和密码登陆
                try
                {
                    aeNetMailClass.logoutImapServer();

                    if (loginSuccessWindow != null)
                    {
                        Boolean networkStatus = true;
                        loginSuccessWindow.Dispatcher.Invoke(
                                            new InvokeNetWorkDelegate(this.UpdateNetWorkStatus),
                                            new object[] { networkStatus });
                    }

                }
                catch (Exception logoutError)
                {
                    log.WriteLine("[getContentAndPrint]logout server error: " + logoutError.Message);
                    Boolean networkStatus = false;
                    loginSuccessWindow.Dispatcher.Invoke(
                                      new InvokeNetWorkDelegate(this.UpdateNetWorkStatus),
                                      new object[] { networkStatus });
                }
                ///////////////////////////////////////////////////////////////////////////////
                this.aeNetMailClass.setStopKey(false);

                //  对下载的邮件里的附件进行打印输出
                int printJobNumber = 0;
                if (mailInfo != null)
                    printJobNumber = mailInfo.Count;

                Console.WriteLine("*******************************************************");
                Console.WriteLine("printJobNumber = {0}",printJobNumber);
                Console.WriteLine("*******************************************************");
                
                log.WriteLine("*******************************************************");
                log.WriteLine("printJobNumber = " + Convert.ToString(printJobNumber));
                log.WriteLine("*******************************************************");

                // Each element of mailInfo describes one mail: slot 0 a job id, slot 1 its date,
                // slot 2 the folder its attachments were saved to, and slots from 3 on the
                // attachment names. Files on disk are named savePath + jobId + _ + attachment
                // name.
                for (int sequence = 0; sequence < printJobNumber; sequence++)
                {
                    String defaultPrinterName = null;
                    Boolean isExited = false;
                    //判断是否有默认打印机，如果没有弹出继续与放弃的本地化选项框
                    do{
			            // Without a default printer the user is asked to retry or give up: OK asks
			            // for the default printer again, Cancel drops this mail and every later
			            // one in this cycle.
			            defaultPrinterName = PrinterInfo.getDefaultPrinterName();
			            if (defaultPrinterName == null)
			            {
				            log.WriteLine("no default printer");
                            MessageBoxResult choice = MessageBox.Show((string)dict["noDefaultPrinterHint"],"", 
                            System.Windows.MessageBoxButton.OKCancel);
                            
                            if(!choice.Equals(MessageBoxResult.OK))
                            {
                                log.WriteLine("no default printer, discard all print jobs");
                                isExited = true;
                                break;
                            }
			            }
            		}while(null == defaultPrinterName);
                    if(true == isExited)
                    {
                        break;
                    }
		
                    Console.WriteLine("default printer = "+defaultPrinterName);
                    log.WriteLine("default printer = "+defaultPrinterName);
                  
		            PrinterInfo info = new PrinterInfo(defaultPrinterName);

                    // Paper sizes the default printer supports, passed to setPaperSize together
                    // with the requested size.
                    ArrayList paperSize = info.getPaperSize();
                    ArrayList attachmentName = (ArrayList)mailInfo[sequence];

                    String jobId = (String)attachmentName[0];
                    String date = (String)attachmentName[1];
                    String savePath = (String)attachmentName[2]; 

                    Console.WriteLine("{0} job info:  ",sequence+1);
                    Console.WriteLine("jobId = " + jobId + " date = " + date + " savepath = " + savePath);

                    //打印设置文件不存在则使用默认配置，否则使用用户设置的
                    bool isPrintSetupExisted = false;
                    UInt32 numbersOfCopis = 1;
                    Boolean isCollate = false;
                    Boolean isLandscape = false;
                    UInt32 printRageFrom = 1;
                    UInt32 printRageTo = 1;
                    String paperSizeFromConfigFile = null;
                    String paperSolution = null;
                    String OALabelInfo = null;
                    // First pass: an attachment named Global.printSetupFile, compared ignoring
                    // case, supplies copies, collation, orientation, page range, paper size,
                    // resolution and mark text for every attachment of the mail. Without one only
                    // the paper size is set, to A4.
                    for (int i = 3; i < attachmentName.Count; i++)
                    {
                        if (((String)attachmentName[i]).Equals(Global.printSetupFile, StringComparison.CurrentCultureIgnoreCase))
                        {
                            try
                            {
                                readPrintSetupFromXml(savePath + jobId + "_" + (String)attachmentName[i], out numbersOfCopis, out isCollate, out isLandscape, out printRageFrom, out printRageTo, out paperSizeFromConfigFile, out paperSolution, out OALabelInfo);
                                isPrintSetupExisted = true;
                                break;
                            }
                            catch (Exception e)
                            {
                                log.WriteLine("[getContentAndPrint]read xml error: " + e.Message);
                                Console.WriteLine("[getContentAndPrint]read xml error: " + e.Message);
			                    getMailImmediatelyFlag = false;
			                    continue;
                            }
                        }
                    }
                    // Second pass hands each attachment to DocumentPrint, the setup file included;
                    // only names not ending in .xml get an entry in printJobList and so a place in
                    // the history.
                    for (int i = 3; i < attachmentName.Count; i++)
                    {
                        isPrinting = true;
                        showNotificationText();
                        
                        String attachName = null;
                        Boolean isInsideSavePath = true;
                        try
                        {
                            // isInsideFolderOf rejects attachment names that resolve into a
                            // directory other than savePath, such as names containing a path
                            // separator; those are logged and skipped.
                            attachName = Path.GetFullPath(savePath + jobId + "_" + (String)attachmentName[i]);
                            isInsideSavePath = isInsideFolderOf(savePath + jobId + "_", attachName);
                        }
                        catch (Exception getAttachmentFullPathException)
                        {
                        	log.WriteLine("[getContentAndPrint]get absolute error: " + getAttachmentFullPathException.Message);
                        }

                        if (!isInsideSavePath)
                        {
                            log.WriteLine("[getContentAndPrint]attachment path is outside of " + savePath + ", skip: " + attachName);
                            continue;
                        }

                        Console.WriteLine(attachName);

                        Boolean addPrintingList = false;
                        try
                        {
                            DocumentPrint printDoc = new DocumentPrint(attachName, (string)attachmentName[i], jobId);
                            if (isPrintSetupExisted)
                            {
                                log.WriteLine("[getContentAndPrint]enter to setup print parameter");
                                printDoc.setNumberOfCopys(numbersOfCopis);
                                printDoc.setCollate(isCollate);
                                printDoc.setLandscapePrint(isLandscape);
                                printDoc.setPrintPage(printRageFrom, printRageTo);
                                printDoc.setPaperSize(paperSizeFromConfigFile, paperSize);
                                printDoc.setPaperResolution(paperSolution);
                                printDoc.setMarkInfo(OALabelInfo);
                                log.WriteLine("[getContentAndPrint]end setup print parameter");
                            }
                            else
                            {
                                Console.WriteLine("[getContentAndPrint]no need to setup print parameter, only set paperSize A4 to default");
                                printDoc.setPaperSize("A4", paperSize);
                            }

                            // The file size only feeds the history entry; if it cannot be read the
                            // size shows as 0KB.
                            long attachmentLength = 0;
                            try
                            {
                                System.IO.FileInfo printFileInfo = new System.IO.FileInfo(attachName);
                                attachmentLength = printFileInfo.Length;
                            }
                            catch (Exception inforException)
                            {
                                log.WriteLine("[getContentAndPrint]get file("+attachName+") 's size error: "+ inforException.Message);
                            }
                            double size = attachmentLength / 1024.0;
                            size = ToHalfAdjust(size, 2);
                            //开始处理打印历史

                            
                            if (!((String)attachmentName[i]).EndsWith(".xml"))
                            {
                                // New history entry with twelve slots: 0 key jobId_attachment
                                // matched against spooler documents, 1 mail date, 2 attachment
                                // name, 3 size, 4 pages printed, 5 total pages, 6 owner (a fixed
                                // name until the spooler reports one), 7 seen in spooler, 8
                                // transferred, 9 deleted, 10 time queued, 11 copies. Flags are the
                                // strings true and false.
                                ArrayList handleJobStatusFromBegin = new ArrayList();
                                handleJobStatusFromBegin.Add(jobId + "_" + (String)attachmentName[i]);
                                handleJobStatusFromBegin.Add(date);
                                handleJobStatusFromBegin.Add((String)attachmentName[i]);
                                handleJobStatusFromBegin.Add(size.ToString() + "KB");
                                handleJobStatusFromBegin.Add("0");
                                handleJobStatusFromBegin.Add("1");
					            handleJobStatusFromBegin.Add("garvilia");
                                //是否被发送后命中
                                handleJobStatusFromBegin.Add("false");
                                //是否已经进行信息的转移
                                handleJobStatusFromBegin.Add("false");
                                //是否已经删除
                                handleJobStatusFromBegin.Add("false");
					
                                DateTime now = System.DateTime.Now; 
                                // Queued time uses the pattern yyyy-M-d H:mm:ss, so month, day and
                                // hour carry no leading zero.
                                String nowTime = now.ToString("yyyy-M-d H:mm:ss");
                                Console.WriteLine("***********************************"+nowTime);

                                handleJobStatusFromBegin.Add(nowTime);
                                handleJobStatusFromBegin.Add(numbersOfCopis.ToString());

                                Console.WriteLine("enter add printjoblist");
                                // The entry is added before printing so the viewer thread can
                                // match the spooler job as soon as it appears; addPrintingList
                                // records that it must be taken out again if printing throws.
                                lock (this)
                                {
                                    Console.WriteLine("enter lock");
                                    printJobList.AddLast(handleJobStatusFromBegin);
                                    addPrintingList = true;
                                    Console.WriteLine("after add printjoblist");
                                }
                                Console.WriteLine("out add printjoblist");
                            }
                            //打印文件
                            printDoc.doPrint();
                         
                        }
                        catch(Exception e)
                        {
                            log.WriteLine("[getContentAndPrint]print document error: "+e.Message);
                            
                            // Only this thread appends to printJobList, so the last node is the
                            // entry added above.
                            if(addPrintingList)
                            {
                                lock (this)
                                {
                                    printJobList.RemoveLast();
                                }
                            }

                            MessageBox.Show(e.Message);
                            
                            Console.WriteLine("[getContentAndPrint]print document error: " + e.Message);
                            getMailImmediatelyFlag = false;
                        }
                    }
                        
                    //为true，如果执行到一半异常退出，程序将不再有打印任务。20131206修改
                    Console.WriteLine("give isprint false "); isPrinting = false;
                    showNotificationText();
                    //删除附件目录
                    Boolean isDelete = false;
                    int deleteTimes = 0;
					
		    // The save folder is removed after the mail's attachments are sent. The loop stops
		    // once the folder is deleted, when it contains a .pdf file, or after 100 attempts one
		    // second apart.
		    log.WriteLine("[getContentAndPrint]after printing, delete path: " + savePath);
		    
                    while (!isDelete)
                    {
                        try
                        {
                            Console.WriteLine("************************savapath = " + savePath + "******************");
                            if (Directory.Exists(savePath))
			    {
				    // 取消删除操作，将打印的pdf文件保留在attachment下
				    DirectoryInfo di = new DirectoryInfo(savePath);
				    if(isPDFJob(di))
					    break;
				    Directory.Delete(savePath, true);
		                    isDelete = true;
			    }
                        }
                        catch (Exception e)//如果出现删除时已有连接的问题，重试至全部删除，最多100次
                        {
			    log.WriteLine("********error delete attahment content*************");
			    log.WriteLine(e.Message);
                            log.WriteLine("continue to delete again");
                            isDelete = false;
                        }
                        finally
                        {
                            deleteTimes++;
                        }
                        if (deleteTimes >= 100)
                        {
			    log.WriteLine("Can not delete any more, give up!!!!!!");
                            break;
                        }
                        Thread.Sleep(1000);
                    }
		    log.WriteLine("[getContentAndPrint]end delete path");
		    Console.WriteLine("[getContentAndPrint]end delete path");
                } //end for (int sequence = 0; sequence < printJobNumber; sequence++)
                Console.WriteLine("[getMailImmediatelyFlag] set FALSE \n\n");
                // Clearing the flag ends the cycle; a click on getMailImmediately is accepted
                // again from here on.
                getMailImmediatelyFlag = false;
            }
            else//这个地方控制线程获取邮件的等待时间
            {
                // Idle wait between cycles; a set getMailImmediatelyFlag satisfies the test above
                // on the next slice.
                Thread.Sleep(Global.everyPart);
                getMailSleepCounter++;
            }
        }
    }
    
    /// <summary>
    /// 停止打印文件
    /// </summary>
    private void stopPrintJob(object sender, RoutedEventArgs e)
    {
        // Pauses the selected spooler job through the WMI Pause method. It only acts when the low
        // bit of StatusMask is clear, the bit resumePrintJob requires set before resuming, so a
        // job already in that state is left alone without a message. A return value of 0 counts as
        // success; any other shows pauseJobError.
        if (generalPrintJobInfolist.SelectedIndex == -1)
        {
            log.WriteLine("[stopPrintJob]does not select job to stop, return!");
            return;
        }
        int result = 0;

        ManagementObject job = GetSelectedJob();
        if (job == null)
        {
            log.WriteLine("[stopPrintJob]get selected job is null, return!");
            return;
        }
        if ((int.Parse(job["StatusMask"].ToString()) & 1) != 1)
        {
            try
            {
                result = int.Parse(job.InvokeMethod("Pause", null).ToString());
            }
            catch (Exception pauseError)
            {
                log.WriteLine("[stopPrintJob]get pause return value error: " + pauseError.Message);
                return;
            }
            if (result == 0)
	    {
	            MessageBox.Show((string)dict["pauseJobSuccess"]);
		    log.WriteLine("[stopPrintJob]pauseJobSuccess");
	    }
            else
	    {
                MessageBox.Show((string)dict["pauseJobError"]);
		log.WriteLine("[stopPrintJob]pauseJobError");
	    }
        }
    }

    /// <summary>
    /// 恢复打印
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void resumePrintJob(object sender, RoutedEventArgs e)
    {
        // Resumes the selected job through WMI Resume when the low StatusMask bit is set. A return
        // of 0 shows resumeJobSuccess, 5 shows resumeJobDenied and any other value resumeJobError;
        // with the bit clear nothing happens.
        if (generalPrintJobInfolist.SelectedIndex == -1)
        {
            log.WriteLine("[resumePrintJob]does not select job to resume, return!");
            return;
        }
        int result = 0;
        ManagementObject job = GetSelectedJob();
        if (job == null)
        {
            log.WriteLine("[resumePrintJob]get selected job is null, return!");
            return;
        }
        if ((int.Parse(job["StatusMask"].ToString()) & 1) == 1)
        {
            try
            {
                result = int.Parse(job.InvokeMethod("Resume", null).ToString());
            }
            catch (Exception expg)
            {
                log.WriteLine("[resumePrintJob]get Resume return value error: " + expg.Message);
                return;
            }
            if (result == 0)
            {
                System.Windows.Forms.MessageBox.Show((string)dict["resumeJobSuccess"]);
                        log.WriteLine("[resumePrintJob]Success");
            }
            else if (result == 5)
            {
                System.Windows.Forms.MessageBox.Show((string)dict["resumeJobDenied"]);
                        log.WriteLine("[resumePrintJob]Denied");
            }
            else
            {
                System.Windows.Forms.MessageBox.Show((string)dict["resumeJobError"]);
                        log.WriteLine("[resumePrintJob]Error");
            }
        }
    }

    /// <summary>
    /// 删除已选中打印工作列
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void deletePrintJob(object sender, RoutedEventArgs e)
    {
        // Deletes the selected spooler job and records it in the history. The JobID is parsed from
        // the list text, then every Win32_PrintJob is scanned for the one whose Name carries that
        // job number after the comma. Its document, pages and owner are saved before Delete. The
        // first printJobList entry whose key occurs in that document name is marked deleted in
        // slot 9 and shown with result Delete; the recorder thread later writes and removes it.
        if (generalPrintJobInfolist.SelectedIndex == -1)
        {
            log.WriteLine("[deletePrintJob]does not select job to delete, return!");
            return;
        }
	ArrayList viewDeleteJobStatusWithResult = new ArrayList();
		
        String s = (string)generalPrintJobInfolist.Items[generalPrintJobInfolist.SelectedIndex];
        String jobId = s.Substring(0, s.IndexOf(":"));

        int jobIdValue = 0;

        try
        {
            log.WriteLine("[deletePrintJob]select jobId = " + jobId);
            jobIdValue = Convert.ToInt32(jobId);
        }
        catch(Exception e1)
        {
            log.WriteLine("[deletePrintJob]can not find jobId, err: "+e1.Message);
            return;
        }
        ArrayList jobStatus = new ArrayList();

    	try
    	{
            String wqlQuery = "SELECT * FROM Win32_PrintJob";
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(wqlQuery);
            ManagementObjectCollection jobCollection = searcher.Get();
    
            foreach (ManagementObject job in jobCollection)
            {
                String tmp = job.Properties["Name"].Value.ToString();
                char[] charSpliter = {','};
                String jobName = tmp.Split(charSpliter)[0];
                // Convert.ToInt32 accepts the space left after the comma, so a Name of PrinterA,
                // 57 yields job number 57.
                int jobNumber = Convert.ToInt32(tmp.Split(charSpliter)[1]);

                //获取要删除工作的信息，删除之
                if (jobNumber == jobIdValue)
                {
                    //记录将要删除的那个工作列的信息，
                    String document = job.Properties["Document"].Value.ToString();
                    String pagePrinted = job.Properties["PagesPrinted"].Value.ToString();
                    String totalPage = job.Properties["TotalPages"].Value.ToString();
                    String username = job.Properties["Owner"].Value.ToString();
                    jobStatus.Add(document);
                    jobStatus.Add(pagePrinted);
                    jobStatus.Add(totalPage);
                    jobStatus.Add(username);
                    job.Delete();
                    break;
                }
            }
            log.WriteLine("[deletePrintJob]OK");
	    }
    	catch(Exception e1)
    	{
		    log.WriteLine("[deletePrintJob]error: "+e1.Message);
		    System.Windows.Forms.MessageBox.Show((string)dict["deleteJobError"]);
		    return;
    	}
		//将这个工作列从打印历史中记录；
		if(jobStatus.Count == 0)
		{
			// No spooler job carried that number, so nothing was deleted and no message is shown.
			log.WriteLine("no deleted job information, return!");
			return;
		}

		LinkedListNode<ArrayList> handleJobHistory = null;
        if (printJobList != null)
        {
            handleJobHistory = printJobList.First;
        }
        else
        {
            return;
        }
		while(handleJobHistory != null)
		{
			if(((String)jobStatus[0]).Contains((String)handleJobHistory.Value[0]))
			{
				log.WriteLine("[deletePrintJob]delete job can be found in all print history");
				lock(this)
				{
					  handleJobHistory.Value[9] = "true";
					  handleJobHistory.Value[4] = (String)jobStatus[1];
					  handleJobHistory.Value[5] = (String)jobStatus[2];
					  handleJobHistory.Value[6] = (String)jobStatus[3];
				}

                        viewDeleteJobStatusWithResult.Add(handleJobHistory.Value[10]);
                        viewDeleteJobStatusWithResult.Add(handleJobHistory.Value[1]);
                        viewDeleteJobStatusWithResult.Add(handleJobHistory.Value[6]);
                        viewDeleteJobStatusWithResult.Add(handleJobHistory.Value[2]);

                        int finalPrintPages = 1;//最终应该打印的页数
                        Boolean isCalTimesError = false;//获取值是否有错误
                        try
                        {
                            int printPageNumber = Convert.ToInt32(handleJobHistory.Value[5]);
                            int printCopiesNumber = Convert.ToInt32(handleJobHistory.Value[11]);
                            finalPrintPages = printPageNumber * printCopiesNumber;
                        }
                        catch (Exception e2)
                        {
                            log.WriteLine("[deletePrintJob]get printPage or copies error: " + e2.Message);
                            isCalTimesError = true;
                        }

                        if (isCalTimesError)
                        {
                            viewDeleteJobStatusWithResult.Add(handleJobHistory.Value[5]);
                        }
                        else
                        {
                            viewDeleteJobStatusWithResult.Add(finalPrintPages.ToString());
                        }
                        viewDeleteJobStatusWithResult.Add(handleJobHistory.Value[3]);
                        viewDeleteJobStatusWithResult.Add("Delete");


                Console.WriteLine("[deletePrintJob]add delete job to history----------------");
                 // This handler runs on the UI thread, so the grid is updated directly without a
                 // dispatcher.
                 UpdateGridView(viewDeleteJobStatusWithResult);
				break;
			}
			Console.WriteLine("[deletePrintJob]delete job can not be found in all print history");
			handleJobHistory = handleJobHistory.Next;
		}
		log.WriteLine("[deletePrintJob]end");
		// The success message appears whether or not a history entry matched, since the spooler
		// job is already gone.
		System.Windows.Forms.MessageBox.Show((string)dict["deleteJobSuccess"]);
    }

    #endregion printJobProcessFunction
   
    #region utilitiesFunction
    /// <summary>
    /// 主窗口关闭时的响应动作
    /// </summary>
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
	//检查是否还有附件在下载,如果有附件在下载，提示有附件在下载，确认否，不确认则取消退出动作
	if (isPrintJobFolderRemainExcludePDF())
	{
		// Closing first looks for job folders under Global.configFileSavedPath that hold no PDF.
		// If any exist, confirming stops all three threads and deletes the folders, cancelling
		// keeps the window open; without them the threads are simply stopped. Unsaved proxy edits
		// then prompt Yes or No; Yes saves through recordProxyValue, and if validation fails the
		// threads are restarted and the close cancelled. The tray icon is disposed last.
		System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show((string)dict["cancelJobsWarnMessage"],(string)dict["cancelJobsWarn"],System.Windows.Forms.MessageBoxButtons.OKCancel);
		if(result == System.Windows.Forms.DialogResult.OK)
		{
			shutUpGetPrintJobThead();
			shutUpMailProcessThead();
			shutUpRecordPrintJobThead();
			DeleteDownloadFiles();
		}
		else
		{
			e.Cancel = true;
			return;
		}
	}else{
		shutUpGetPrintJobThead();
		shutUpMailProcessThead();
		shutUpRecordPrintJobThead();
	}

	//检查是否已经对代理服务器的配置进行提交修改，如果没有确认修改，可选择保留现有修改返回窗口；如果选择是，则修改当前的，关闭窗口；如果选否则返还原来记录的信息
    if (!printInfo.GetXmlInformation("proxyOption").Equals(proxyOptionValue)||
        !printInfo.GetXmlInformation("proxyAddress").Equals(proxyAddressText.Text)||
        !printInfo.GetXmlInformation("proxyPort").Equals(proxyPortText.Text)||
        !printInfo.GetXmlInformation("proxyAccount").Equals(proxyAccountValue)||
        !printInfo.GetXmlInformation("proxyName").Equals(proxyUsernameText.Text)||
        !printInfo.GetXmlInformation("proxyPassword").Equals(proxyPasswordText.Password))
    {
        System.Windows.Forms.MessageBoxButtons buttons = System.Windows.Forms.MessageBoxButtons.YesNo;
		System.Windows.Forms.DialogResult asksForModifyProxyInfo = System.Windows.Forms.MessageBox.Show((string)dict["poxyTabChang"],"",buttons);
		if(asksForModifyProxyInfo == System.Windows.Forms.DialogResult.Yes)
		{
			if (!recordProxyValue())
			{
				//窗口不关闭，重新启动之前停止的线程
				jobViewAlwaysWorking = true;
				// The run flag set just above must be true again before the viewer and recorder
				// restart, or their loops would exit at once.
				startViewPrintjobThread();
				startRecordPrintJobThread();
				if (printJobActived && printFunction)
					startMailProcessThread();
				e.Cancel = true;
				return;
			}
		}
    }

    notifyIcon1.Dispose();
    }

	/// <summary>
	/// True as soon as any subfolder exists under Global.configFileSavedPath, whether it holds a
	/// PDF or not.
	/// </summary>
	private Boolean  isPrintJobFolderRemain()
	{
		Boolean result = false;
		DirectoryInfo dir = new DirectoryInfo(Global.configFileSavedPath);

		foreach (FileSystemInfo fsi in dir.GetFileSystemInfos())
		{
			if (fsi is DirectoryInfo)
			{
				log.WriteLine("isPrintJobFolderRemain, still have job remain.");
				return true;
			}
		}
		return result;
	}

	/// <summary>
	/// Like isPrintJobFolderRemain but ignores subfolders that contain a .pdf file, which the mail
	/// thread leaves in place; only other subfolders count as unfinished jobs.
	/// </summary>
	private Boolean  isPrintJobFolderRemainExcludePDF()
	{
		Boolean result = false;
		DirectoryInfo dir = new DirectoryInfo(Global.configFileSavedPath);

		foreach (FileSystemInfo fsi in dir.GetFileSystemInfos())
		{
			if (fsi is DirectoryInfo)
			{
				Boolean pdfJob = isPDFJob((DirectoryInfo)fsi);
				if(!pdfJob)
				{
					log.WriteLine("isPrintJobFolderRemain, still have job remain.");
					return true;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// True when any direct entry of the folder has a name ending in .pdf; the comparison is case
	/// sensitive and subfolders are not searched.
	/// </summary>
	private Boolean isPDFJob(DirectoryInfo folder)
	{
		Boolean result = false;
		foreach(FileSystemInfo fsi in folder.GetFileSystemInfos())
		{
			if(fsi.Name.EndsWith(".pdf"))
			{
				result = true;
			}
		}
		return result;							
	}	
    /// <summary>
    /// Derives host and port from the system default web proxy for Global.urlHost. The host is the
    /// text from position Global.proxyHeaderFromIE.Length up to the last Global.proxySkipFromIE;
    /// the port is the text after that, minus the final character. With a seven-character header, a
    /// colon as separator and a string ending in host proxy, :8080 and a trailing slash, this gives
    /// proxy and 8080. Host stays null and port 8080 when the separator lies before the header end.
    /// </summary>
    private void getProxyInfoFromIE(out String proxyServer, out int proxyPort)
    {
              proxyServer = null;
              proxyPort = 8080;
              IWebProxy proxy = WebRequest.DefaultWebProxy;
              Uri Url = new Uri(Global.urlHost);
              String proxyURLWithPort=proxy.GetProxy(Url).ToString();
              if(null == proxyURLWithPort){ 
	     	    Console.WriteLine("current IE doesn't open proxy setting");      
		            return;
             }
	     	Console.WriteLine("******************Proxy URL: " +  proxyURLWithPort + "*************************");           
		    
		    int indexOfIp = proxyURLWithPort.LastIndexOf(Global.proxySkipFromIE);
		    int startOfIp = Global.proxyHeaderFromIE.Length;
		    int endOfIp = proxyURLWithPort.Length; 

		    if(indexOfIp < startOfIp || endOfIp < startOfIp){
		    	Console.WriteLine("impossiable cases");
		    	return;	    
		    }
		    proxyServer = proxyURLWithPort.Substring(startOfIp,indexOfIp - startOfIp);
		    String proxyPortString = proxyURLWithPort.Substring(indexOfIp+1,endOfIp - indexOfIp -2);
            Console.WriteLine("******************proxyServer: " + proxyServer +"*************************");           
            Console.WriteLine("******************proxyPortString: "+proxyPortString+"*************************");           
		    proxyPort = Convert.ToInt32(proxyPortString);
     }

	/// <summary>
    /// 读取打印设置文件
    /// </summary>
    /// <param name="xmlFileWithRelativePath">打印设置文件的名字</param>
    /// <param name="numbersOfCopis">设置已打印的份数</param>
    /// <param name="isCollate">设置 是否逐份打印</param>
    /// <param name="isLandscape">设置纸张的方向</param>
    /// <param name="printRageFrom">打印范围起始位置</param>
    /// <param name="printRageTo">打印范围终点</param>
    /// <param name="paperSize">纸张 大小</param>
    /// <param name="paperSolution">打印分辨率</param>
    /// <param name="MarkInfo">设置水印</param>
    private void readPrintSetupFromXml(string xmlFileWithRelativePath, out UInt32 numbersOfCopis, out Boolean isCollate, out Boolean isLandscape, out UInt32 printRageFrom, out UInt32 printRageTo, out String paperSize, out String paperSolution, out String MarkInfo)
    {
        // Reads a mail's print setup file into the out values, starting from 1 copy, no collation,
        // not landscape, range 1 to 1, A4, Medium resolution and no mark. A missing file returns
        // these defaults. Unknown elements are ignored. A parse error is logged and stops reading
        // while keeping values already read, so the method does not throw for bad content and the
        // caller treats the setup as present.
        numbersOfCopis = 1;
        isCollate = false;
        isLandscape = false;
        printRageFrom = 1;
        printRageTo = 1;
        paperSize = "A4";
        paperSolution = "Medium";
        MarkInfo = null;


        String filename = xmlFileWithRelativePath;

        if (!File.Exists(filename))
        {
            Console.WriteLine(filename + " is not find!");
            log.WriteLine("[readPrintSetupFromXml]" + filename + " is not find!");
            return;
        }

        XmlTextReader xmlData = null;
        try
        {
            xmlData = new XmlTextReader(filename);
            // DTD content is ignored, so a DOCTYPE in a downloaded file is skipped rather than
            // processed.
            xmlData.DtdProcessing = DtdProcessing.Ignore;

            while (xmlData.Read())
            {
                if (xmlData.NodeType == XmlNodeType.Element)
                {
                    switch (xmlData.LocalName)
                    {

                        case "NumberOfCopys":
                            numbersOfCopis = Convert.ToUInt32(xmlData.ReadString());
                            break;
                        case "Collate":
                            // Only true, in any letter case, sets the flag; any other text leaves
                            // it false.
                            if (xmlData.ReadString().Equals("true", StringComparison.CurrentCultureIgnoreCase))
                                isCollate = true;
                            else
                                isCollate = false;
                            break;
                        case "Landscape":
                            if (xmlData.ReadString().Equals("true", StringComparison.CurrentCultureIgnoreCase))
                                isLandscape = true;
                            else
                                isLandscape = false;
                            break;
                        case "PaperSize":
                            paperSize = xmlData.ReadString();
                            break;
                        case "PaperResolution":
                            paperSolution = xmlData.ReadString();
                            break;
                        case "MarkInfo":
                            MarkInfo = xmlData.ReadString();
                            break;
                        case "printRageFrom":
                            printRageFrom = Convert.ToUInt32(xmlData.ReadString());
                            break;
                        case "printRageTo":
                            printRageTo = Convert.ToUInt32(xmlData.ReadString());
                            break;
                    }

                }
            }
            xmlData.Close();
        }
        catch (Exception e)
        {
            log.WriteLine("[readPrintSetupFromXml]read xml error: "+e.Message);
            if (xmlData != null)
                xmlData.Close();
        }

        Console.WriteLine("NumberOfCopys = {0}", numbersOfCopis);
        Console.WriteLine("isCollate = {0}", isCollate);
        Console.WriteLine("isLandscape = {0}", isLandscape);
        Console.WriteLine("printRageFrom = {0}", printRageFrom);
        Console.WriteLine("printRageTo = {0}", printRageTo);
        Console.WriteLine("paperSize = " + paperSize);
        Console.WriteLine("paperSolution" + paperSolution);
        Console.WriteLine("MarkInfo" + MarkInfo);

        log.WriteLine("[readPrintSetupFromXml]NumberOfCopys = " + Convert.ToString(numbersOfCopis));
        log.WriteLine("[readPrintSetupFromXml]isLandscape = " + Convert.ToString(isLandscape));
        log.WriteLine("[readPrintSetupFromXml]paperSize = " + paperSize);
                
    }

    /// <summary>
    /// 选择邮件服务器，联动设置IMAP地址、端口和SSL选项；选择最后一项时由用户自行输入
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void chooseMailType_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Fills the IMAP fields from the chosen server. It returns early while any IMAP control is
        // still null, as when the event fires before they exist. Index Global.maxServerNumber is
        // the custom entry: the server box becomes editable and the fields are cleared and
        // unlocked with SSL off. Any other index reads that row of Global.mailServerAddress,
        // columns server, IMAP host, port and SSL or NONE, then fills and locks the fields.
        ComboBox combo = sender as ComboBox;
        if (null == imapAddressInput || null == imapPortInput || null == sslSeclect)
            return;

        if (combo.SelectedIndex < 0)
        {
            log.WriteLine("[chooseMailType_SelectionChanged]combobox.SelectedIndex = " + combo.SelectedIndex.ToString());
            return;
        }

        int index = combo.SelectedIndex;
        SelectedIndexThread = mailAddressBox.SelectedIndex;

        log.WriteLine("[chooseMailType_SelectionChanged]combobox.SelectedIndex = " + combo.SelectedIndex.ToString());
        Console.WriteLine("[chooseMailType_SelectionChanged]combobox.SelectedIndex = {0}", combo.SelectedIndex);

        if (index == Global.maxServerNumber)
        {
            mailAddressBox.IsTextSearchEnabled = false;
            mailAddressBox.IsEditable = true;

            imapAddressInput.IsEnabled = true;
            imapPortInput.IsEnabled = true;
            sslSeclect.IsEnabled = true;

            imapAddressInput.Text = "";
            imapPortInput.Text = "";
            sslSeclect.SelectedIndex = 1;
            mailAddressBox.Text = "";
            return;
        }

        mailAddressBox.IsTextSearchEnabled = true;
        mailAddressBox.IsEditable = false;

        mailAddressBox.Text = Global.mailServerAddress[index, 0];

        String imapIn = Global.mailServerAddress[index, 1];
        UInt16 imapPort = Convert.ToUInt16(Global.mailServerAddress[index, 2]);
        Boolean isSSL = false;

        // A marker that is neither SSL nor NONE leaves isSSL false, so such a row is shown without
        // SSL.
        if (Global.mailServerAddress[index, 3].Equals("SSL", StringComparison.CurrentCultureIgnoreCase))
        {
            isSSL = true;
        }
        else if (Global.mailServerAddress[index, 3].Equals("NONE", StringComparison.CurrentCultureIgnoreCase))
        {
            isSSL = false;
        }

        imapAddressInput.Text = imapIn;
        imapPortInput.Text = imapPort.ToString();
        if (isSSL)
            sslSeclect.SelectedIndex = 0;
        else
            sslSeclect.SelectedIndex = 1;

        imapAddressInput.IsEnabled = false;
        imapPortInput.IsEnabled = false;
        sslSeclect.IsEnabled = false;
    }

    /// <summary>
    /// Restores the saved mail account into the login form and creates mailInfoForOther, which
    /// login_Click relies on. The stored server is searched among the preset rows; a match selects
    /// that row and locks the IMAP fields, no match leaves the index at Global.maxServerNumber, the
    /// custom entry, with editable fields. The stored texts are written after SelectedIndex so they
    /// override anything a selection handler filled in.
    /// </summary>
    private void initialMailInfo()
    {
        log.WriteLine("[initialMailInfo]start");
         int initialServerSelection = 0;
		mailInfoForOther = new ArrayList();

		String email_address = printInfo.GetXmlInformation("mailName");
		String email_server =printInfo.GetXmlInformation("mailName","server");
    	String imapAddress = printInfo.GetXmlInformation("mailName","imapAddress"); 
    	String imapPort = printInfo.GetXmlInformation("mailName","port");
		String isSSL = printInfo.GetXmlInformation("mailName","isSSL"); 

		log.WriteLine("[initialMailInfo]mailUserName = "+email_address);
   		log.WriteLine("[initialMailInfo]mailServerName = "+email_server);
   		log.WriteLine("[initialMailInfo]imapAddress = "+imapAddress);
   		log.WriteLine("[initialMailInfo]imapPort = "+imapPort);
   		log.WriteLine("[initialMailInfo]SSLUsed = "+isSSL);

   		// If the stored server equals row 2, the loop stops with initialServerSelection 2; if it
   		// matches no row the loop runs out and the value equals Global.maxServerNumber.
   		for(;initialServerSelection < Global.maxServerNumber;initialServerSelection++){
			Console.WriteLine("#### server address :"+Global.mailServerAddress[initialServerSelection,0]);
			if(email_server.Equals(Global.mailServerAddress[initialServerSelection,0])){
				break;	
			}
		}

		this.mailAddressBox.SelectedIndex = initialServerSelection;
		
		
		if(Global.maxServerNumber == initialServerSelection){
			mailAddressBox.IsTextSearchEnabled = false;
			mailAddressBox.IsEditable = true;
		}else{
			mailAddressBox.IsTextSearchEnabled = true;
			mailAddressBox.IsEditable = false;
		}
    
   		this.mailAddressBox.Text = email_server;
   		this.mailUserName.Text = email_address;
   		this.imapAddressInput.Text = imapAddress;
   		this.imapPortInput.Text = imapPort;
   		
   		Console.WriteLine("\n\n email server is :" + mailAddressBox.Text + "\n\n");

		// An SSL value other than SSL or NONE leaves sslSeclect as it was.
		if(isSSL.Equals("SSL",StringComparison.CurrentCultureIgnoreCase))
    		this.sslSeclect.SelectedIndex = 0;	
  		else if(isSSL.Equals("NONE",StringComparison.CurrentCultureIgnoreCase))
    		this.sslSeclect.SelectedIndex = 1;

		if(initialServerSelection != Global.maxServerNumber)
		{
			this.imapAddressInput.IsEnabled = false;
			this.imapPortInput.IsEnabled = false;
			this.sslSeclect.IsEnabled = false;
			this.mailAddressBox.IsEditable = false;
		}
		
        log.WriteLine("[initialOtherMailInfo]succeess");
    }

    /// <summary>
    /// Compares directories, not string prefixes: the folder containing the full path of prefixPath
    /// must equal the folder of fullPath, ignoring case. For prefix dir\7_ the folder is dir, so
    /// dir\7_a.doc passes while dir\7_sub\a.doc fails because its folder is dir\7_sub.
    /// </summary>
    private static Boolean isInsideFolderOf(String prefixPath, String fullPath)
    {
        String folder = Path.GetDirectoryName(Path.GetFullPath(prefixPath));
        return String.Equals(folder, Path.GetDirectoryName(fullPath), StringComparison.OrdinalIgnoreCase);
    }

	/// <summary>
	/// Int32.TryParse accepts surrounding spaces and a leading sign and rejects anything outside
	/// the Int32 range.
	/// </summary>
	private Boolean checkInputStringIsNumber(String input)
    {
        int i;
        Boolean isNumeric = Int32.TryParse(input, out i);
        return isNumeric;
    }

    /// <summary>
    /// 让程序在托盘工具栏只有一份在运行，否则启动后关闭到托盘，用户反复打开不会出现多次
    /// </summary>
    /// <param name="e"></param>
    protected override void OnSourceInitialized(EventArgs e)
    {
        // Hooks WndProc once the window has its native handle, which only exists from this point
        // on, so messages sent to this window reach the handler.
        base.OnSourceInitialized(e);
        HwndSource source = (HwndSource)HwndSource.FromVisual(this);
        if (source != null) source.AddHook(new HwndSourceHook(WndProc));
    }

    /// <summary>
    /// Restores the window when SingleInstance.WM_SHOWFIRSTINSTANCE arrives. handled stays false
    /// and zero is returned, so every message still gets its normal processing.
    /// </summary>
    private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
        if (msg == SingleInstance.WM_SHOWFIRSTINSTANCE)
        {
            ShowApplication();
        }
        return IntPtr.Zero;
    }

    #endregion utilitiesFunction

    #region NetWorkStatus

    /// <summary>
    /// 线程更新loginSuccessWindow的Network状态
    /// </summary>
    /// <param name="networkStatus"></param>
    public void UpdateNetWorkStatus(Boolean networkStatus)
    {
        // Invoked on the login view's dispatcher by the mail thread; does nothing before the first
        // login.
        if (loginSuccessWindow != null)
        {
            loginSuccessWindow.updateNetworkStatus(networkStatus,dict);
        }
    }

    #endregion NetWorkStatus
    /// <summary>
    /// Inserts a fixed sample record as the first printerJob under the history root, so it shows as
    /// the newest, then rebuilds the grid. One element per name in Global.gridItemName is filled
    /// from the seven sample values in order, so that array must not name more than seven columns.
    /// The file is deleted and saved again with the change.
    /// </summary>
    private void testAdd_Click(object sender, RoutedEventArgs e)
    {
        String filename = Global.configFileSavedPath + Global.configFileName;

        log.WriteLine("\n\n test add button  \n\n");

        System.Collections.ArrayList valueList = new System.Collections.ArrayList();
        valueList.Add("2013-3-25 20:00:00");
        valueList.Add("2013-3-25 20:00:00");
        valueList.Add("testuser");
        valueList.Add("test110.JPG");
        valueList.Add("120");
        valueList.Add("100.00KB");
        valueList.Add("OK");

        XmlDocument xDoc = new XmlDocument();
        xDoc.Load(filename);
        XmlElement root = xDoc.CreateElement("printerJob");
        XmlElement mostNewContent = null;
        for (int i = 0; i < Global.gridItemName.Length; i++)
        {
            mostNewContent = xDoc.CreateElement(Global.gridItemName[i]);
            mostNewContent.InnerText = (String)valueList[i];
            root.AppendChild(mostNewContent);
        }

        XmlNode node = xDoc.DocumentElement;
        node.InsertBefore(root, node.FirstChild);
        File.Delete(filename);
        xDoc.Save(filename);

        prepareForGridView();
    }

    /// <summary>
    /// Checking anonymousCheckBox enables the credential boxes and sets proxyAccountValue to yes,
    /// which the save paths store as proxyAccount; unchecking disables them and sets no. The box
    /// texts are kept either way.
    /// </summary>
    private void anonymous_Click(object sender, RoutedEventArgs e)
    {
        if (anonymousCheckBox.IsChecked == true)
        {
            this.proxyUsernameText.IsEnabled = true;
            this.proxyPasswordText.IsEnabled = true;
            this.proxyAccountValue = "yes";
        }
        else
        {
            this.proxyUsernameText.IsEnabled = false;
            this.proxyPasswordText.IsEnabled = false;
            this.proxyAccountValue = "no";
        }
    }

    private void proxyUsernameText_TextChanged(object sender, TextChangedEventArgs e)
    {

    }

    private void proxyOn_Checked(object sender, RoutedEventArgs e)
    {

    }

    private void proxyPortText_TextChanged(object sender, TextChangedEventArgs e)
    {

    }

    private void CheckAndSaveToPrintInfo()
    {
    }

    /// <summary>
    /// Requests an immediate fetch when logged in, the network was last reported up and
    /// printOptionButton is not unchecked. If getMailImmediatelyFlag is already set, a request or a
    /// running cycle exists, so getMailNotice is shown instead.
    /// </summary>
    private void getMailClick(object sender, RoutedEventArgs e)
    {
        if (loginSuccessWindow != null && loginSuccessWindow.getNetworkStatus() == true &&
            printOptionButton.IsChecked != false)
        {
            if (!getMailImmediatelyFlag)
            {
                getMailImmediatelyFlag = true;
            }
            else
            {
                MessageBox.Show((string)dict["getMailNotice"]);
            }
        }
    }

    /// <summary>
    /// Previous and current tab index, kept so that leaving the proxy tab at index 3 can be
    /// detected.
    /// </summary>
    int prevTabPage;
    int currentTabPage;
    /// <summary>
    /// Watches tab changes to catch unsaved proxy edits. SelectionChanged bubbles, so selection
    /// changes in lists and combo boxes inside the tabs also arrive here; they leave the index
    /// unchanged, prev equals current, and the leave check does not fire. Entering tab 3 focuses
    /// the address box; leaving it with values that differ from printInfo asks whether to save.
    /// </summary>
    private void tabControl1_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        prevTabPage = currentTabPage;
        currentTabPage = tabControl1.SelectedIndex;
        Console.WriteLine("prevTabPage {0}", prevTabPage);
        Console.WriteLine("currentTabPage {0}", currentTabPage);
        if (tabControl1.SelectedIndex == 3)
        {
            proxy.Focus();
            // Focus is moved through BeginInvoke so it happens after the tab switch has been
            // processed and its content is shown.
            this.Dispatcher.BeginInvoke((Action)delegate()
           {
               proxyAddressText.Focus();
           });
        }
        
        Console.WriteLine(" proxyOption == " + printInfo.GetXmlInformation("proxyOption"));
        Console.WriteLine(" proxyOptionValue == " + proxyOptionValue);
        
        //按下代理服务器选项卡，需要检查是否有内容修改，有则提示，
        if (prevTabPage == 3 && currentTabPage != 3)
        {
            if (!printInfo.GetXmlInformation("proxyOption").Equals(proxyOptionValue)||
                !printInfo.GetXmlInformation("proxyAddress").Equals(proxyAddressText.Text)||
                !printInfo.GetXmlInformation("proxyPort").Equals(proxyPortText.Text)||
                !printInfo.GetXmlInformation("proxyAccount").Equals(proxyAccountValue)||
                !printInfo.GetXmlInformation("proxyName").Equals(proxyUsernameText.Text)||
                !printInfo.GetXmlInformation("proxyPassword").Equals(proxyPasswordText.Password))
            {
                System.Windows.Forms.MessageBoxButtons buttons = System.Windows.Forms.MessageBoxButtons.YesNo;
		        System.Windows.Forms.DialogResult asksForModifyProxyInfo = System.Windows.Forms.MessageBox.Show((string)dict["poxyTabChang"],"",buttons);
		        if(asksForModifyProxyInfo == System.Windows.Forms.DialogResult.Yes)
		        {
                    Console.WriteLine("1 record the current values prevTabPage {0} currentTabPage {1}", prevTabPage, currentTabPage);
                    Console.WriteLine("\n SelectionChanged proxyPassword == ******");
                    Console.WriteLine("\n SelectionChanged proxyPassword Text == ******");

                    // A failed check bounces back to tab 3 by setting SelectedIndex, which
                    // re-enters this handler; for address and port the offending box is also
                    // cleared.
                    if (proxyAddressText.Text.Trim().Equals("") && proxyOptionValue.Equals("yes"))
                    {
                        MessageBox.Show((string)dict["proxyAddressIsNull"]);
                        tabControl1.SelectedIndex = 3;
                        proxyAddressText.Text = "";
                        return;
                    }

                    if (proxyPortText.Text.Trim().Equals("") && proxyOptionValue.Equals("yes"))
                    {
                        Console.WriteLine("2 record the current values prevTabPage {0} currentTabPage {1}", prevTabPage, currentTabPage);
                        MessageBox.Show((string)dict["proxyPortIsNull"]);
                        tabControl1.SelectedIndex = 3;
                        proxyPortText.Text = "";
                        return;
                    }

                    if (checkInputStringIsNumber(proxyPortText.Text.Trim()))
                    {
                        printInfo.ModifyXmlInformation("proxyPort", proxyPortText.Text.Trim());
                    }
                    else if (proxyOptionValue.Equals("yes"))
                    {
                        MessageBox.Show((string)dict["WrongFormat"]);
                        tabControl1.SelectedIndex = 3;
                        proxyPortText.Text = "";
                        return;
                    }

                    //只有当勾选匿名的时候代理服务器的用户名和密码才必须填写
                    if (anonymousCheckBox.IsChecked == true && proxyOptionValue.Equals("yes"))
                    {
                        if (this.proxyUsernameText.Text.Trim().Equals(""))
                        {
                            MessageBox.Show((string)dict["usernameIsNull"]);
                            tabControl1.SelectedIndex = 3;
                            return;
                        }
                        if (this.proxyPasswordText.Password.Trim().Equals(""))
                        {
                            MessageBox.Show((string)dict["passwordIsNull"]);
                            tabControl1.SelectedIndex = 3;
                            return;
                        }
                    }

                    if (loginSuccessWindow != null && loginSuccessWindow.getNetworkStatus() == true)
                    {
                        MessageBox.Show((string)dict["proxySettingValid"]);
                    }

                    printInfo.ModifyXmlInformation("proxyOption", proxyOptionValue);
                    printInfo.ModifyXmlInformation("proxyAddress", proxyAddressText.Text.Trim());
                    printInfo.ModifyXmlInformation("proxyPort", proxyPortText.Text.Trim());
                    printInfo.ModifyXmlInformation("proxyAccount", proxyAccountValue);
                    printInfo.ModifyXmlInformation("proxyName", proxyUsernameText.Text.Trim());
                    printInfo.ModifyXmlInformation("proxyPassword", proxyPasswordText.Password.Trim());
		        }
                else
                {
                    //还原初始数值
                    this.initProxySetting();
                    // Answering No reloads the tab from stored settings and discards the edits;
                    // since the return skips the flag update at the end, the flag is cleared here
                    // instead.
                    this.isInitProxyValue = false;
                    return;
                }
            }
        }

        // Arriving on the proxy tab ends the first-time handling in proxyOpen_Click.
        if (currentTabPage == 3)
        {
            Console.WriteLine(" 5 record the current values prevTabPage {0} currentTabPage {1}", prevTabPage, currentTabPage);
            isInitProxyValue = false;
        }
    }
  }
}
