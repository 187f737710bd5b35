/*
 * Loads the program's settings from the executable's appSettings section into static fields and
 * exposes them as static properties, so the whole process shares one copy. Loading runs in the
 * instance constructor: each new ApplicationConfig() rereads every key and overwrites the statics,
 * so it must be constructed before any value is read, or callers see null, 0 or the few field
 * initializers. Each key is read in its own try block, so a missing or unparsable key affects only
 * that value. SetTargetTime writes one setting back to the config file, and getIPAddress supplies
 * the local address at load time.
 */
using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Configuration;
using SystemFramework;

namespace DataLinkMesWork
{
    /// <summary>
    /// The class keeps its settings in static fields although loading happens in an instance
    /// constructor, so the object that gets created holds nothing of its own. Every assignment in
    /// the constructor targets a static field. Creating a second instance later reloads everything
    /// in place, and any code running at that moment may see a mix of old and new values.
    /// </summary>
    public class ApplicationConfig
    {
        /// <summary>
        /// 单个生产人员数据文件路径
        /// </summary>
        public static String PlayerFilePath
        {
            // Null until the constructor finds the PlayerFilePath key. Its catch assigns nothing,
            // so a failed read on a later reload keeps the value from the previous load instead of
            // clearing it.
            get { return playerFilePath; }
            set { playerFilePath = value; }
        }

        private static String playerFilePath;

        /// <summary>
        /// 当前程序是供PDA调用的MES通讯服务程序端口
        /// </summary>
        public static int MES_PortName_PDA_Server
        {
            // Parsed with Convert.ToInt32. A missing key or text such as "abc" leaves 0 on the
            // first load, and the earlier number on a reload, because the catch block is empty.
            get { return mes_PortName_PDA_Server; }
            set { mes_PortName_PDA_Server = value; }
        }

        private static int mes_PortName_PDA_Server;

        /// <summary>
        /// 当前程序是供CS版调用的MES通讯服务程序端口
        /// </summary>
        public static String MES_PortName_CS
        {
            // Kept as text exactly as written in the config, unlike MES_PortName_CS_Server below,
            // which is parsed to an int and has its own fixed fallback.
            get { return mes_PortName_CS; }
            set { mes_PortName_CS = value; }
        }

        private static String mes_PortName_CS;

        /// <summary>
        /// 单个生产人员数据文件保存路径
        /// </summary>
        public static String SavePlayerFilePath
        {
            // Loaded from the SavePlayerFilePath key as raw text. No directory check or path
            // normalisation is done here, so a trailing separator or a relative path reaches
            // callers unchanged.
            get { return savePlayerFilePath; }
            set { savePlayerFilePath = value; }
        }

        private static String savePlayerFilePath;

        /// <summary>
        /// 需管制MES工序名称
        /// </summary>
        public static String TOCS_MesServerOpName
        {
            // Raw operation-name text from TOCS_MesServerOpName. It stays null on the first load
            // when the key is absent.
            get { return tocs_MesServerOpName; }
            set { tocs_MesServerOpName = value; }
        }

        private static String tocs_MesServerOpName;

        private String connectionString_MesWork;

        public static String ConnectionString_MesWork
        {
            // This property reads and writes connectionString_MES, the same static field behind
            // ConnectionString_MES. Setting either property therefore changes both. The value is
            // filled when the ConnectionString_MES key is loaded.
            get { return connectionString_MES; }
            set { connectionString_MES = value; }
        }

        /// <summary>
        /// 当前程序是供CS版调用的MES通讯服务程序端口
        /// </summary>
        public static int MES_PortName_CS_Server
        {
            // When the MES_PortName_CS_Server key is missing or not an integer, the constructor's
            // catch sets 61103. That makes this one of the few numeric settings that never keeps
            // an earlier value after a failed read.
            get { return mes_PortName_CS_Server; }
            set { mes_PortName_CS_Server = value; }
        }
        private static int mes_PortName_CS_Server;

        /// <summary>
        /// 表面处理工序名称
        /// </summary>
        public static String OpNamePicOpName
        {
            // Operation-name text from OpNamePicOpName, stored without trimming or validation.
            get { return opNamePicOpName; }
            set { opNamePicOpName = value; }
        }

        private static String opNamePicOpName;//表面处理工序名称


        /// <summary>
        /// 图片所在目录
        /// </summary>
        public static String OpNamePicDir
        {
            // Directory text from OpNamePicDir. No existence check is made here, so a wrong path
            // is only noticed where the directory is opened.
            get { return opNamePicDir; }
            set { opNamePicDir = value; }
        }

        private static String opNamePicDir;

        /// <summary>
        /// 打磨抛光图片所在目录
        /// </summary>
        public static String OpNameWorkPicDir
        {
            // Loaded from a key spelled opNameWorkPicDir, with a lowercase first letter.
            // appSettings key lookup ignores case, so an entry named OpNameWorkPicDir also fills
            // it.
            get { return opNameWorkPicDir; }
            set { opNameWorkPicDir = value; }
        }

        private static String opNameWorkPicDir;

        /// <summary>
        /// 是否需要冷热机组零件的点击确认1是0否
        /// </summary>
        public static int OpNameUpDownType
        {
            // Nothing here enforces the 1-or-0 range. Any integer the key parses to, negative
            // values included, is stored as is.
            get { return opNameUpDownType; }
            set { opNameUpDownType = value; }
        }

        private static int opNameUpDownType;//是否需要冷热机组零件的点击确认1是0否

        /// <summary>
        /// 是否需要检测无管CS端口间隔8RS-232通信
        /// </summary>
        public static int IsDupPort_MES_CloseComputer
        {
            // Integer switch parsed from IsDupPort_MES_CloseComputer. It is 0 on the first load
            // when the key is missing or not numeric.
            get { return isDupPort_MES_CloseComputer; }
            set { isDupPort_MES_CloseComputer = value; }
        }

        private static int isDupPort_MES_CloseComputer;

        /// <summary>
        /// 无管CS端口参数
        /// </summary>
        public static int DupPort_MES_CloseComputer
        {
            // Port number parsed from DupPort_MES_CloseComputer. It is read independently of the
            // switch above, so the two can disagree.
            get { return dupPort_MES_CloseComputer; }
            set { dupPort_MES_CloseComputer = value; }
        }

        private static int dupPort_MES_CloseComputer;

        /// <summary>
        /// Public field loaded from the MES_ServerIP key, set to an empty string when the read
        /// fails. Key lookup in appSettings ignores case, so this field and MES_ServerIp further
        /// down are filled from the same config entry.
        /// </summary>
        public static string MES_ServerIP;
        /// <summary>
        /// Parsed from MES_PortName. Its catch sets 0, so a failed read always clears any earlier
        /// value.
        /// </summary>
        public static int MES_PortName;

        /// <summary>
        /// Port_MIS_Receive, Port_MES_Receive, Port_MES_Send and Port_MES_BarCode each become 0
        /// when their key is missing or not an integer. They are reset to 0 rather than keeping a
        /// previous number.
        /// </summary>
        public static int Port_MIS_Receive;

        public static int Port_MES_Receive;

        public static int Port_MES_Send;

        public static int Port_MES_BarCode;

        /// <summary>
        /// Assigned first in the constructor from getIPAddress, so it holds either the local
        /// address text or the placeholder "IPAddress". Its simple name hides the
        /// System.Net.IPAddress type inside this class, which is why getIPAddress names that type
        /// in full.
        /// </summary>
        public static string IPAddress;

        /// <summary>
        /// Starts at 1 from its initializer. A failed read of MES_Code resets it to 1 rather than
        /// leaving 0, while an explicit "0" in config is accepted.
        /// </summary>
        public static int MES_Code = 1;

        /// <summary>
        /// Null until the ConnectionString_Access key is read. Unlike ConnectionString_Access, it
        /// receives no default Jet path, so it stays null whenever that key is missing.
        /// </summary>
        public static string dbConnectionString_Access = null;

        /// <summary>
        /// Starts as "1" and is not loaded from configuration. The ConnectionStringPIS_NEW_Value
        /// property wraps this same public field.
        /// </summary>
        public static string connectionStringPIS_NEW_Value = "1";

        /// <summary>
        /// Not loaded by the constructor, so it stays null until a caller assigns it.
        /// </summary>
        public static string connectionStringPIS_NEW_MessageText;

        /// <summary>
        /// 电子秤型号
        /// </summary>
        public static string ExcelModel;

        /// <summary>
        /// No default is assigned in code. When the OrderFormOut key is absent, the field stays
        /// null on the first load or keeps the earlier text on a reload. A reader comparing it with
        /// "1" must therefore allow for null.
        /// </summary>
        public static string OrderFormOut;//在流程转换时是否将单据保存到MOVEMENT表中，默认为“1 保存” 0表示不保存！

        /// <summary>
        /// Set to 0 when IsWriteToPLC is missing or not an integer, so the switch never carries
        /// over a stale value across reloads.
        /// </summary>
        public static int IsWriteToPLC;

        /// <summary>
        /// 配置是从哪里来
        /// </summary>
        public static int ConfigComingFrom_AccessOrSql;
        


        /// <summary>
        /// Each of these Is_ switches is parsed from an appSettings key with the same name, and its
        /// catch forces 0. Any switch left out of the config, or written as non-numeric text, reads
        /// as 0 after every load.
        /// </summary>
        public static int Is_plcLinkStatusWork;
        public static int Is_standardCircleHeatBeat;
        public static int Is_standardRectangle;
        public static int Is_standardCircleCartColor_WorkStart;
        public static int Is_standardCircleCartColor_EngineTypeGetOver_PLC;
        public static int Is_standardCircleCartColor_QualityCf_MesRead;
        public static int Is_standardCircleCartColor_QualityCf_MesReadOver;
        public static int Is_standardCircleCartColor_FixAllow;
        public static int Is_standardCircleCartColor_FixOK;
        public static int Is_standardCircleCartColor_FixOver;
        public static int Is_standardCircleCartColor_ConfirmOkGo;
        public static int Is_standardCircleCartColor_MaterialVerifyOver;
        public static int Is_standardCircleCartColor_FalseGo;
        public static int Is_standardCircleCartColor_PartLoad;
        public static int Is_standardCircleCartColor_PartLoad_OK;
        public static int Is_standardCircleCartColor_RepairUpline_MES;
        public static int Is_standardCircleCartColor_repairPartStatus_MES_PLC;
        public static int Is_standardCirclePutOn;
        public static int Is_standardCircleWorkOn;
        public static int Is_standardCircleAlarm;
        public static int Is_standardCircleNoPart;
        public static int Is_standardCircleBlock;

        /// <summary>
        /// Set to an empty string, not null, when the MesServerName key is missing.
        /// </summary>
        public static string MesServerName;


        /// <summary>
        /// A separate field from MES_ServerIP above, but both are loaded from one appSettings entry
        /// because key lookup ignores case. A config file therefore cannot give them different
        /// values; they differ only if a caller assigns one afterwards.
        /// </summary>
        public static string MES_ServerIp;


        /// <summary>
        /// MES_PortNum, the receive and mark ports, the two heartbeat ports and Is_MachinePlan all
        /// fall back to 0 when their keys are missing or unparsable.
        /// </summary>
        public static int MES_PortNum;

        public static int MES_ReceivePortNum;
        public static int MES_MarkPortNum;
        public static int MES_PortNum_HeatBeat_1;
        public static int MES_PortNum_HeatBeat_0;
        public static int Is_MachinePlan;

        /// <summary>
        /// Writes value into the TargetTime entry of the executable's own config file and saves it.
        /// The static TargetTime property is not changed here; only the constructor reads the key.
        /// If the file has no TargetTime entry, the settings indexer returns null and the resulting
        /// exception is swallowed. A failed save is swallowed the same way, so in either case
        /// nothing is written and the caller gets no signal.
        /// </summary>
        public static void SetTargetTime(int value)
        {
            try
            {
                // ConfigurationUserLevel.None opens the application-level config file that sits
                // beside the executable, not a per-user copy.
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                // 配置目标时间
                config.AppSettings.Settings["TargetTime"].Value = value.ToString();

                // Save writes the changed section back to disk. Without it, the new value would
                // exist only in this in-memory Configuration object and be lost when the method
                // returns.
                config.Save();
            }
            catch
            {
            }

        }

        /// <summary>
        /// Runs the whole load. Each read takes the first value of an appSettings key through
        /// GetValues(key)[0]. GetValues returns null for an absent key, so indexing it throws and
        /// that key's own catch handles it. The catches are therefore what supply defaults: an
        /// empty catch keeps the field's previous value (null or 0 on the first load), while a
        /// catch that assigns resets the field to a fixed fallback on every load.
        /// </summary>
        public ApplicationConfig()
        {
            try
            {
                // Resolved before anything else. getIPAddress catches its own errors, so a failed
                // name lookup yields the placeholder text instead of stopping the rest of the
                // load.
                IPAddress = getIPAddress();
                // GetCurrentDirectory returns the process's working directory. That can differ
                // from the executable's folder when the program is started from another location
                // or through a shortcut with a different start folder.
                string dir = System.IO.Directory.GetCurrentDirectory();

                // Default Access connection string. For a working directory C:\App it produces a
                // Jet 4.0 OLE DB string whose Data Source is C:\App\MES.mdb. It is assigned before
                // the ConnectionString_Access key is read further down, so a configured value
                // replaces it; moving this line after that read would let the default overwrite
                // the configured value.
                connectionString_Access = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + dir + "\\MES.mdb";

                // First of the per-key reads. The same shape — read, index the first value,
                // optionally convert, catch — repeats for every setting that follows.
                try { playerFilePath = System.Configuration.ConfigurationManager.AppSettings.GetValues("PlayerFilePath")[0]; }
                catch { }

                // Convert.ToInt32 throws on text such as "80a" and on values beyond the int range,
                // such as "3000000000". The empty catch then leaves the field unchanged.
                try { mes_PortName_PDA_Server = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("MES_PortName_PDA_Server")[0]); }
                catch { }

                try { mes_PortName_CS = System.Configuration.ConfigurationManager.AppSettings.GetValues("MES_PortName_CS")[0]; }
                catch { }

                try { savePlayerFilePath = System.Configuration.ConfigurationManager.AppSettings.GetValues("SavePlayerFilePath")[0]; }
                catch { }

                try { tocs_MesServerOpName = System.Configuration.ConfigurationManager.AppSettings.GetValues("TOCS_MesServerOpName")[0]; }
                catch { }

                // Unlike the blocks above, this catch assigns 61103, so a missing or invalid key
                // always produces that port number.
                try { mes_PortName_CS_Server = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("MES_PortName_CS_Server")[0]); }
                catch { mes_PortName_CS_Server = 61103; }

                // An explicit "0" in config is stored as 0. Only a missing key or a value that
                // cannot be parsed resets MES_Code to 1.
                try { MES_Code = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("MES_Code")[0]); }
                catch { MES_Code = 1; }

                try { opNamePicOpName = System.Configuration.ConfigurationManager.AppSettings.GetValues("OpNamePicOpName")[0]; }
                catch { }

                try { opNamePicDir = System.Configuration.ConfigurationManager.AppSettings.GetValues("OpNamePicDir")[0]; }
                catch { }

                // The key is written with a lowercase o. The case-insensitive lookup still matches
                // a config entry named OpNameWorkPicDir.
                try { opNameWorkPicDir = System.Configuration.ConfigurationManager.AppSettings.GetValues("opNameWorkPicDir")[0]; }
                catch { }

                try { opNameUpDownType = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("OpNameUpDownType")[0]); }
                catch { }

                // KeyWord is kept as one raw string. The # separated parts described on its
                // property are not split or checked here.
                try { keyWord = System.Configuration.ConfigurationManager.AppSettings.GetValues("KeyWord")[0]; }
                catch { }

                try { opcServer = System.Configuration.ConfigurationManager.AppSettings.GetValues("OpcServer")[0]; }
                catch { }

                try { isDupPort_MES_CloseComputer = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("IsDupPort_MES_CloseComputer")[0]); }
                catch { }

                try { dupPort_MES_CloseComputer = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_MES_CloseComputer")[0]); }
                catch { }

                // TargetTime is read only at load time. SetTargetTime writes this same key back to
                // the file but leaves the field alone, so the two agree again only after another
                // load or an explicit property set.
                try
                {
                    targetTime = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("TargetTime")[0]);
                }
                catch { }

                // The enable flag for port 1 is parsed as an int here, while the port name itself
                // is read much later as a string. A missing flag leaves 0 on the first load.
                try
                {
                    portName_IsUsing = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("PortName_IsUsing")[0]);
                }
                catch { }

                try
                {
                    portName2_IsUsing = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("PortName2_IsUsing")[0]);
                }
                catch { }

                try
                {
                    // This connection string is plain text from its own key. No default path is
                    // built for it, unlike ConnectionString_Access.
                    connectionString_Access_IsPrepareOpNameForCap = System.Configuration.ConfigurationManager.AppSettings.GetValues("ConnectionString_Access_IsPrepareOpNameForCap")[0];
                }
                catch { }


                try
                {
                    isPrepareOpNameForCap = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("IsPrepareOpNameForCap")[0]);
                }
                catch { }

                try
                {
                    // The trailing ToString returns the same text for a string value. A missing
                    // key still fails at the [0] index, before ToString runs.
                    opNameOther = System.Configuration.ConfigurationManager.AppSettings.GetValues("OpNameOther")[0].ToString();
                }
                catch { }

                try
                {
                    // RunCount is only read from the config here. Nothing in this class increments
                    // it or writes it back to the file.
                    runCount = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("RunCount")[0]);
                }
                catch { }

                try
                {
                    isShowWriteRepareReasonDialog = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("IsShowWriteRepareReasonDialog")[0]);
                }
                catch { }

                try
                {
                    // Integer switch from IsUsingUdpMonitor. It is 0 on the first load when the
                    // key is absent.
                    isUsingUdpMonitor = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("IsUsingUdpMonitor")[0]);
                }
                catch { }


                // Printer and LED port settings follow. Each failed parse keeps the previous
                // value, so with no entries in the config they are all 0 after the first load.
                try { port_Printer = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Port_Printer")[0]); }
                catch { }

                try { port_Printer_Mes_IsUsing = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Port_Printer_Mes_IsUsing")[0]); }
                catch { }

                try { port_Printer_EngineGetOver = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Port_Printer_EngineGetOver")[0]); }
                catch { }

                try { port_Printer_EngineGetOver_Mes_IsUsing = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Port_Printer_EngineGetOver_Mes_IsUsing")[0]); }
                catch { }

                try { port_ShowLED_OpType = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Port_ShowLED_OpType")[0]); }
                catch { }

                try { port_ShowLED_ProductCount = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Port_ShowLED_ProductCount")[0]); }
                catch { }

                try { port_ShowLED_LedID = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Port_ShowLED_LedID")[0]); }
                catch { }

                try { port_ShowLED_ProductCoun_Mes_IsUsing = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Port_ShowLED_ProductCoun_Mes_IsUsing")[0]); }
                catch { }

                try { port_ShowLED_Andon = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Port_ShowLED_Andon")[0]); }
                catch { }

                try { port_ShowLED_AndonID = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Port_ShowLED_AndonID")[0]); }
                catch { }

                try { port_ShowLED_Andon_IsUsing = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Port_ShowLED_Andon_IsUsing")[0]); }
                catch { }

                // Each DupPort number and its matching _IsUsing flag further down are read from
                // separate keys and never checked against each other. A port can be configured
                // while its flag reads 0, and the flag can be 1 for a port that is still 0.
                try { dupPort_Printer_Cap = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_Printer_Cap")[0]); }
                catch { }

                try { dupPort_Printer_Engine_Launch = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_Printer_Engine_Launch")[0]); }
                catch { }

                try { dupPort_Printer_Engine_Actual = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_Printer_Engine_Actual")[0]); }
                catch { }


                // The MIS LED ports and the MES printer, help, monitor and Other1 to Other6 ports
                // use the same empty-catch rule: they are 0 on the first load when absent and
                // unchanged on reloads.
                try { dupPort_MIS_ShowToLED_ProductCount = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_MIS_ShowToLED_ProductCount")[0]); }
                catch { }

                try { dupPort_MIS_ShowToLED_Andon = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_MIS_ShowToLED_Andon")[0]); }
                catch { }

                try { dupPort_MES_Printer_Cap = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_MES_Printer_Cap")[0]); }
                catch { }

                try { dupPort_MES_Printer_Engine_Launch = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_MES_Printer_Engine_Launch")[0]); }
                catch { }

                try { dupPort_MES_Help_Calling = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_MES_Help_Calling")[0]); }
                catch { }

                try { dupPort_MES_Help_Recieve = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_MES_Help_Recieve")[0]); }
                catch { }

                try { dupPort_Recieve_Monitor = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_Recieve_Monitor")[0]); }
                catch { }

                try { dupPort_MES_Other1 = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_MES_Other1")[0]); }
                catch { }

                try { dupPort_MES_Other2 = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_MES_Other2")[0]); }
                catch { }

                try { dupPort_MES_Other3 = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_MES_Other3")[0]); }
                catch { }

                try { dupPort_MES_Other4 = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_MES_Other4")[0]); }
                catch { }

                try { dupPort_MES_Other5 = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_MES_Other5")[0]); }
                catch { }

                try { dupPort_MES_Other6 = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_MES_Other6")[0]); }
                catch { }

                // Enable flags for the DupPort entries above. Each is an integer with no range
                // check, so values other than 1 and 0 are stored as given.
                try { dupPort_Printer_Cap_IsUsing = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_Printer_Cap_IsUsing")[0]); }
                catch { }

                try { dupPort_Printer_Engine_Launch_IsUsing = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_Printer_Engine_Launch_IsUsing")[0]); }
                catch { }

                try { dupPort_Printer_Engine_Actual_IsUsing = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_Printer_Engine_Actual_IsUsing")[0]); }
                catch { }

                try { dupPort_MIS_ShowToLED_ProductCount_IsUsing = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_MIS_ShowToLED_ProductCount_IsUsing")[0]); }
                catch { }

                try { dupPort_MIS_ShowToLED_Andon_IsUsing = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_MIS_ShowToLED_Andon_IsUsing")[0]); }
                catch { }

                try { dupPort_MES_Printer_Cap_IsUsing = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_MES_Printer_Cap_IsUsing")[0]); }
                catch { }

                try { dupPort_MES_Printer_Engine_Launch_IsUsing = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_MES_Printer_Engine_Launch_IsUsing")[0]); }
                catch { }

                try { dupPort_MES_Help_Calling_IsUsing = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_MES_Help_Calling_IsUsing")[0]); }
                catch { }

                try { dupPort_MES_Help_Recieve_IsUsing = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_MES_Help_Recieve_IsUsing")[0]); }
                catch { }

                try { dupPort_Recieve_Monitor_IsUsing = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_Recieve_Monitor_IsUsing")[0]); }
                catch { }

                try { dupPort_MES_Other1_IsUsing = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_MES_Other1_IsUsing")[0]); }
                catch { }

                try { dupPort_MES_Other2_IsUsing = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_MES_Other2_IsUsing")[0]); }
                catch { }

                try { dupPort_MES_Other3_IsUsing = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_MES_Other3_IsUsing")[0]); }
                catch { }

                try { dupPort_MES_Other4_IsUsing = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_MES_Other4_IsUsing")[0]); }
                catch { }

                try { dupPort_MES_Other5_IsUsing = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_MES_Other5_IsUsing")[0]); }
                catch { }

                try { dupPort_MES_Other6_IsUsing = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("DupPort_MES_Other6_IsUsing")[0]); }
                catch { }

                // Andon list-view count and spacing are parsed as ints, while the color and text
                // entries just below are kept as raw strings.
                try { andonImage_listView_DelayCallCount = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("AndonImage_listView_DelayCallCount")[0]); }
                catch { }

                try { andonImage_SetListViewSpacingX = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("AndonImage_SetListViewSpacingX")[0]); }
                catch { }

                try { andonImage_SetListViewSpacingY = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("AndonImage_SetListViewSpacingY")[0]); }
                catch { }

                // Color values are stored as configured text and are not converted or validated
                // here, so a misspelled color name is kept as is.
                try { andonImage_Color_M = System.Configuration.ConfigurationManager.AppSettings.GetValues("AndonImage_Color_M")[0].ToString(); }
                catch { }

                try { andonImage_Color_R = System.Configuration.ConfigurationManager.AppSettings.GetValues("AndonImage_Color_R")[0].ToString(); }
                catch { }

                try { andonImage_Color_Y = System.Configuration.ConfigurationManager.AppSettings.GetValues("AndonImage_Color_Y")[0].ToString(); }
                catch { }

                // Text labels for the M, R and Y states, stored verbatim, including any
                // surrounding spaces from the config value.
                try { andonImage_TEXT_M = System.Configuration.ConfigurationManager.AppSettings.GetValues("AndonImage_TEXT_M")[0].ToString(); }
                catch { }

                try { andonImage_TEXT_R = System.Configuration.ConfigurationManager.AppSettings.GetValues("AndonImage_TEXT_R")[0].ToString(); }
                catch { }

                try { andonImage_TEXT_Y = System.Configuration.ConfigurationManager.AppSettings.GetValues("AndonImage_TEXT_Y")[0].ToString(); }
                catch { }

                // LED display mode and its timing and trigger values are plain integers with no
                // unit or range applied here.
                try { andonImage_LEDSHOW_STYLE = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("AndonImage_LEDSHOW_STYLE")[0]); }
                catch { }

                try { andonImage_LEDSHOW_AlternateTime_ShowProduct = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("AndonImage_LEDSHOW_AlternateTime_ShowProduct")[0]); }
                catch { }

                try { andonImage_LEDSHOW_AlternateTime_ShowAndon = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("AndonImage_LEDSHOW_AlternateTime_ShowAndon")[0]); }
                catch { }

                try { andonImage_LEDSHOW_Continue_ShowAndon = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("AndonImage_LEDSHOW_Continue_ShowAndon")[0]); }
                catch { }

                try { andonImage_LEDSHOW_DelayCall_Triger = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("AndonImage_LEDSHOW_DelayCall_Triger")[0]); }
                catch { }

                try { andonImage_LEDSHOW_Product_Triger = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("AndonImage_LEDSHOW_Product_Triger")[0]); }
                catch { }

                // Background color is kept as text, the same as the per-state colors above.
                try { andonImage_BackGroundColor = System.Configuration.ConfigurationManager.AppSettings.GetValues("AndonImage_BackGroundColor")[0].ToString(); }
                catch { }

                // Frame width, font sizes, width and height are integers. A missing key leaves 0
                // on the first load, which also holds for the image size itself.
                try { andonImage_frameWidth = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("AndonImage_frameWidth")[0]); }
                catch { }

                try { andonImage_fontSize = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("AndonImage_fontSize")[0]); }
                catch { }

                try { andonImage_fontSize_OpName = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("AndonImage_fontSize_OpName")[0]); }
                catch { }

                try { andonImage_width = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("AndonImage_width")[0]); }
                catch { }

                try { andonImage_height = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("AndonImage_height")[0]); }
                catch { }

                // The drawing point coordinates are stored as strings, unlike the integer width
                // and height just above, so any reader must convert them before doing arithmetic.
                try { andonImage_drawPointX = System.Configuration.ConfigurationManager.AppSettings.GetValues("AndonImage_drawPointX")[0].ToString(); }
                catch { }

                try { andonImage_drawPointY = System.Configuration.ConfigurationManager.AppSettings.GetValues("AndonImage_drawPointY")[0].ToString(); }
                catch { }

                // This key starts with a lowercase a. The case-insensitive lookup still matches an
                // entry named AndonImage_drawPoint_OpNameX.
                try { andonImage_drawPoint_OpNameX = System.Configuration.ConfigurationManager.AppSettings.GetValues("andonImage_drawPoint_OpNameX")[0].ToString(); }
                catch { }

                try { andonImage_drawPoint_OpNameY = System.Configuration.ConfigurationManager.AppSettings.GetValues("AndonImage_drawPoint_OpNameY")[0].ToString(); }
                catch { }

                // Material, fault and delay call flags for MIS and MES are strings with no
                // fallback. A missing key leaves null on the first load.
                try { isSaveQualityData_MaterialCall_MIS = System.Configuration.ConfigurationManager.AppSettings.GetValues("IsSaveQualityData_MaterialCall_MIS")[0].ToString(); }
                catch { }

                try { isSaveQualityData_MaterialCall_MES = System.Configuration.ConfigurationManager.AppSettings.GetValues("IsSaveQualityData_MaterialCall_MES")[0].ToString(); }
                catch { }

                try { isSaveQualityData_FaultCall_MIS = System.Configuration.ConfigurationManager.AppSettings.GetValues("IsSaveQualityData_FaultCall_MIS")[0].ToString(); }
                catch { }

                try { isSaveQualityData_FaultCall_MES = System.Configuration.ConfigurationManager.AppSettings.GetValues("IsSaveQualityData_FaultCall_MES")[0].ToString(); }
                catch { }

                try { isSaveQualityData_DelayCall_MIS = System.Configuration.ConfigurationManager.AppSettings.GetValues("IsSaveQualityData_DelayCall_MIS")[0].ToString(); }
                catch { }

                try { isSaveQualityData_DelayCall_MES = System.Configuration.ConfigurationManager.AppSettings.GetValues("IsSaveQualityData_DelayCall_MES")[0].ToString(); }
                catch { }

                // The timing values switch to Int32.Parse on the string. For a present key this
                // behaves like Convert.ToInt32, and an empty value "" throws FormatException with
                // either, so the outcome matches the earlier blocks.
                try
                {
                    time_EngineStatus_OpName = Int32.Parse(System.Configuration.ConfigurationManager.AppSettings.GetValues("Time_EngineStatus_OpName")[0].ToString());
                }
                catch { }

                try
                {
                    time_Alarm = Int32.Parse(System.Configuration.ConfigurationManager.AppSettings.GetValues("Time_Alarm")[0].ToString());
                }
                catch { }

                try
                {
                    time_EngineTrace = Int32.Parse(System.Configuration.ConfigurationManager.AppSettings.GetValues("Time_EngineTrace")[0].ToString());
                }
                catch { }

                try
                {
                    time_HeartBeat = Int32.Parse(System.Configuration.ConfigurationManager.AppSettings.GetValues("Time_HeartBeat")[0].ToString());
                }
                catch { }

                try
                {
                    time_MachineStatus = Int32.Parse(System.Configuration.ConfigurationManager.AppSettings.GetValues("Time_MachineStatus")[0].ToString());
                }
                catch { }

                try
                {
                    time_PartPalletStatus = Int32.Parse(System.Configuration.ConfigurationManager.AppSettings.GetValues("Time_PartPalletStatus")[0].ToString());
                }
                catch { }

                try
                {
                    time_DelayCallTime = Int32.Parse(System.Configuration.ConfigurationManager.AppSettings.GetValues("Time_DelayCallTime")[0].ToString());
                }
                catch { }

                try
                {
                    // Integer from TagAdrDemo with the same empty-catch rule; its backing field is
                    // declared after the constructor.
                    tagAdrDemo = Int32.Parse(System.Configuration.ConfigurationManager.AppSettings.GetValues("TagAdrDemo")[0].ToString());
                }
                catch { }


                try
                {
                    // Operation name strings have no fallback. A missing OpName key leaves null on
                    // the first load and the earlier text on a reload.
                    opName = System.Configuration.ConfigurationManager.AppSettings.GetValues("OpName")[0].ToString();
                }
                catch
                {

                }

                try
                {
                    opNameRepair = System.Configuration.ConfigurationManager.AppSettings.GetValues("OpNameRepair")[0].ToString();
                }
                catch
                {

                }

                try
                {
                    opNameType = System.Configuration.ConfigurationManager.AppSettings.GetValues("OpNameType")[0].ToString();
                }
                catch
                {

                }

                try
                {
                    opNameLineType = System.Configuration.ConfigurationManager.AppSettings.GetValues("OpNameLineType")[0].ToString();
                }
                catch
                {

                }

                try
                {
                    // The MES connection string is copied into connectionString only inside this
                    // try, after a successful read. When the key is missing, both fields keep
                    // their earlier values.
                    connectionString_MES = System.Configuration.ConfigurationManager.AppSettings.GetValues("ConnectionString_MES")[0].ToString();

                    // This copies the value rather than linking the fields. ConnectionString has
                    // its own field, so a later assignment to ConnectionString_MES does not change
                    // it.
                    connectionString = connectionString_MES;

                }
                catch
                {

                }

                try
                {
                    // Replaces the Jet default built at the start of the constructor. When the key
                    // is present, both fields receive the same text. When it is missing,
                    // connectionString_Access keeps the default path while
                    // dbConnectionString_Access stays null, so the two differ.
                    connectionString_Access = System.Configuration.ConfigurationManager.AppSettings.GetValues("ConnectionString_Access")[0].ToString();
                    // Reads the key a second time instead of copying the field. Both lookups
                    // return the same entry, so the result is identical.
                    dbConnectionString_Access = System.Configuration.ConfigurationManager.AppSettings.GetValues("ConnectionString_Access")[0].ToString();

                }
                catch
                {

                }


                try
                {
                    // Trace file setting as raw text, null on the first load when absent.
                    tracingTraceFile = System.Configuration.ConfigurationManager.AppSettings.GetValues("TracingTraceFile")[0].ToString();
                }
                catch
                {

                }

                try
                {
                    // Port names are kept as strings exactly as configured. Their enable flags
                    // were parsed as ints earlier in the constructor.
                    portName = System.Configuration.ConfigurationManager.AppSettings.GetValues("PortName")[0].ToString();
                }
                catch
                {

                }

                try
                {
                    portName2 = System.Configuration.ConfigurationManager.AppSettings.GetValues("PortName2")[0].ToString();
                }
                catch
                {

                }

                try
                {
                    // Scanner formats are raw text. No format check is done, so an unknown value
                    // is stored unchanged.
                    scannerType = System.Configuration.ConfigurationManager.AppSettings.GetValues("ScannerType")[0].ToString();
                }
                catch
                {

                }

                try
                {
                    scannerType2 = System.Configuration.ConfigurationManager.AppSettings.GetValues("ScannerType2")[0].ToString();
                }
                catch
                {

                }


                try
                {
                    // The catch assigns 0, the first mode in the list on the ScannerTrim property.
                    // A missing or non-numeric key therefore always results in mode 0, never in a
                    // leftover earlier mode.
                    scannerTrim = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("ScannerTrim")[0]);
                }
                catch
                {
                    scannerTrim = 0;
                }

                try
                {
                    // Same rule as ScannerTrim: any read or parse failure resets the second
                    // scanner's mode to 0.
                    scannerTrim2 = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("ScannerTrim2")[0]);
                }
                catch
                {
                    scannerTrim2 = 0;
                }

                try
                {
                    // IsSharePC and IsVerifyDefaultMaterial fall back to the string "0" instead of
                    // null. A caller comparing against "1" or "0" therefore always gets a defined
                    // value.
                    isSharePC = System.Configuration.ConfigurationManager.AppSettings.GetValues("IsSharePC")[0].ToString();
                }
                catch
                {
                    isSharePC = "0";
                }

                try
                {
                    isVerifyDefaultMaterial = System.Configuration.ConfigurationManager.AppSettings.GetValues("IsVerifyDefaultMaterial")[0].ToString();
                }
                catch
                {
                    isVerifyDefaultMaterial = "0";
                }

                try
                {
                    // The OPC XML, web service and OPC server switches that follow have no
                    // fallback and are null on the first load when missing.
                    isOpcXml = System.Configuration.ConfigurationManager.AppSettings.GetValues("IsOpcXml")[0].ToString();
                }
                catch
                {

                }

                try
                {
                    isWebService = System.Configuration.ConfigurationManager.AppSettings.GetValues("IsWebService")[0].ToString();
                }
                catch
                {

                }

                try
                {
                    opcXmlServer = System.Configuration.ConfigurationManager.AppSettings.GetValues("OpcXmlServer")[0].ToString();
                }
                catch
                {

                }

                try
                {
                    // Barcode print and operation image directories are raw text with no existence
                    // check.
                    printBarCodeDir = System.Configuration.ConfigurationManager.AppSettings.GetValues("PrintBarCodeDir")[0].ToString();
                }
                catch
                {

                }

                try
                {
                    imageOpNameDir = System.Configuration.ConfigurationManager.AppSettings.GetValues("ImageOpNameDir")[0].ToString();
                }
                catch
                {

                }

                try
                {
                    // ReadTimeout, HowTime and ByteTime are plain integers. No unit conversion is
                    // applied here, and a missing key leaves 0 on the first load.
                    readTimeout = Int32.Parse(System.Configuration.ConfigurationManager.AppSettings.GetValues("ReadTimeout")[0].ToString());
                }
                catch
                {

                }

                try
                {
                    howTime = Int32.Parse(System.Configuration.ConfigurationManager.AppSettings.GetValues("HowTime")[0].ToString());
                }
                catch
                {

                }

                try
                {
                    byteTime = Int32.Parse(System.Configuration.ConfigurationManager.AppSettings.GetValues("ByteTime")[0].ToString());
                }
                catch
                {

                }


                try
                {
                    // Password text read like the other string settings, with no fallback.
                    password = System.Configuration.ConfigurationManager.AppSettings.GetValues("Password")[0].ToString();
                }
                catch
                {

                }

                try
                {
                    // LeaderCode text read the same way, null when absent on the first load.
                    leaderCode = System.Configuration.ConfigurationManager.AppSettings.GetValues("LeaderCode")[0].ToString();
                }
                catch
                {

                }

                try
                {
                    // ExcelModel is a public field assigned directly, with no wrapping property.
                    ExcelModel = System.Configuration.ConfigurationManager.AppSettings.GetValues("ExcelModel")[0].ToString();
                }
                catch
                {

                }

                try
                {
                    OrderFormOut = System.Configuration.ConfigurationManager.AppSettings.GetValues("OrderFormOut")[0].ToString();
                }
                catch
                {

                }

                try
                {
                    // CommandTypeF6 and GuideBookIP are kept as text. The address is not parsed or
                    // resolved here.
                    commandTypeF6 = System.Configuration.ConfigurationManager.AppSettings.GetValues("CommandTypeF6")[0].ToString();
                }
                catch
                {

                }

                try
                {
                    guideBookIP = System.Configuration.ConfigurationManager.AppSettings.GetValues("GuideBookIP")[0].ToString();
                }
                catch
                {

                }

                try
                {
                    // IsExistMES is a string flag with no fallback, so it is null when the key is
                    // missing on the first load.
                    isExistMES = System.Configuration.ConfigurationManager.AppSettings.GetValues("IsExistMES")[0].ToString();
                }
                catch
                {

                }


                try
                {
                    // The quality-data and heartbeat save flags below are strings. Each stays null
                    // on the first load when its key is absent, and keeps its earlier text on a
                    // reload.
                    isSaveQualityData_MIS = System.Configuration.ConfigurationManager.AppSettings.GetValues("IsSaveQualityData_MIS")[0].ToString();
                }
                catch
                {

                }

                try
                {
                    isSaveQualityData_MIS_MachineStatus = System.Configuration.ConfigurationManager.AppSettings.GetValues("IsSaveQualityData_MIS_MachineStatus")[0].ToString();
                }
                catch
                {

                }

                try
                {
                    isSaveQualityData_MIS_Alarm = System.Configuration.ConfigurationManager.AppSettings.GetValues("IsSaveQualityData_MIS_Alarm")[0].ToString();
                }
                catch
                {

                }

                try
                {
                    isSaveQualityData_MIS_TargetTime = System.Configuration.ConfigurationManager.AppSettings.GetValues("IsSaveQualityData_MIS_TargetTime")[0].ToString();
                }
                catch
                {

                }

                try
                {
                    isSaveQualityData_MES = System.Configuration.ConfigurationManager.AppSettings.GetValues("IsSaveQualityData_MES")[0].ToString();
                }
                catch
                {

                }

                try
                {
                    isSaveHeartBeatMIS_MIS = System.Configuration.ConfigurationManager.AppSettings.GetValues("IsSaveHeartBeatMIS_MIS")[0].ToString();
                }
                catch
                {

                }

                try
                {
                    isSaveHeartBeatMIS_MES = System.Configuration.ConfigurationManager.AppSettings.GetValues("IsSaveHeartBeatMIS_MES")[0].ToString();
                }
                catch
                {

                }


                try
                {
                    // From here to the end of the constructor, every catch assigns a fixed
                    // fallback. Reloading after a key has been removed from the config therefore
                    // resets that field to 0 or an empty string instead of keeping its old value.
                    Is_plcLinkStatusWork = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Is_plcLinkStatusWork")[0]);
                }
                catch
                {
                    Is_plcLinkStatusWork = 0;
                }

                try
                {
                    Is_standardCircleHeatBeat = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Is_standardCircleHeatBeat")[0]);
                }
                catch
                {
                    Is_standardCircleHeatBeat = 0;
                }


                /**
                * 
                *              接口方法配置
                * 
                * */
                try
                {
                    // Like the two switches above, each of these is 0 unless its key parses to an
                    // integer. Non-zero values other than 1 are stored unchanged.
                    Is_standardRectangle = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Is_standardRectangle")[0]);
                }
                catch
                {
                    Is_standardRectangle = 0;
                }

                try
                {
                    // Each switch in this run has its own key and its own fallback, so one bad
                    // entry does not affect the others.
                    Is_standardCircleCartColor_WorkStart = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Is_standardCircleCartColor_WorkStart")[0]);
                }
                catch
                {
                    Is_standardCircleCartColor_WorkStart = 0;
                }
                try
                {
                    Is_standardCircleCartColor_EngineTypeGetOver_PLC = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Is_standardCircleCartColor_EngineTypeGetOver_PLC")[0]);
                }
                catch
                {
                    Is_standardCircleCartColor_EngineTypeGetOver_PLC = 0;
                }

                try
                {
                    Is_standardCircleCartColor_QualityCf_MesRead = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Is_standardCircleCartColor_QualityCf_MesRead")[0]);
                }
                catch
                {
                    Is_standardCircleCartColor_QualityCf_MesRead = 0;
                }
                try
                {
                    Is_standardCircleCartColor_QualityCf_MesReadOver = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Is_standardCircleCartColor_QualityCf_MesReadOver")[0]);
                }
                catch
                {
                    Is_standardCircleCartColor_QualityCf_MesReadOver = 0;
                }

                try
                {
                    Is_standardCircleCartColor_FixAllow = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Is_standardCircleCartColor_FixAllow")[0]);
                }
                catch
                {
                    Is_standardCircleCartColor_FixAllow = 0;
                }

                try
                {
                    Is_standardCircleCartColor_FixOK = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Is_standardCircleCartColor_FixOK")[0]);
                }
                catch
                {
                    Is_standardCircleCartColor_FixOK = 0;
                }
                try
                {
                    Is_standardCircleCartColor_FixOver = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Is_standardCircleCartColor_FixOver")[0]);
                }
                catch
                {
                    Is_standardCircleCartColor_FixOver = 0;
                }
                try
                {
                    Is_standardCircleCartColor_ConfirmOkGo = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Is_standardCircleCartColor_ConfirmOkGo")[0]);
                }
                catch
                {
                    Is_standardCircleCartColor_ConfirmOkGo = 0;
                }
                try
                {
                    Is_standardCircleCartColor_MaterialVerifyOver = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Is_standardCircleCartColor_MaterialVerifyOver")[0]);
                }
                catch
                {
                    Is_standardCircleCartColor_MaterialVerifyOver = 0;
                }
                try
                {
                    Is_standardCircleCartColor_FalseGo = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Is_standardCircleCartColor_FalseGo")[0]);
                }
                catch
                {
                    Is_standardCircleCartColor_FalseGo = 0;
                }
                try
                {
                    Is_standardCircleCartColor_PartLoad = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Is_standardCircleCartColor_PartLoad")[0]);
                }
                catch
                {
                    Is_standardCircleCartColor_PartLoad = 0;
                }
                try
                {
                    Is_standardCircleCartColor_PartLoad_OK = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Is_standardCircleCartColor_PartLoad_OK")[0]);
                }
                catch
                {
                    Is_standardCircleCartColor_PartLoad_OK = 0;
                }
                try
                {
                    Is_standardCircleCartColor_RepairUpline_MES = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Is_standardCircleCartColor_RepairUpline_MES")[0]);
                }
                catch
                {
                    Is_standardCircleCartColor_RepairUpline_MES = 0;
                }
                try
                {
                    Is_standardCircleCartColor_repairPartStatus_MES_PLC = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Is_standardCircleCartColor_repairPartStatus_MES_PLC")[0]);
                }
                catch
                {
                    Is_standardCircleCartColor_repairPartStatus_MES_PLC = 0;
                }
                try
                {
                    Is_standardCirclePutOn = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Is_standardCirclePutOn")[0]);
                }
                catch
                {
                    Is_standardCirclePutOn = 0;
                }

                try
                {
                    Is_standardCircleWorkOn = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Is_standardCircleWorkOn")[0]);
                }
                catch
                {
                    Is_standardCircleWorkOn = 0;
                }
                try
                {
                    Is_standardCircleAlarm = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Is_standardCircleAlarm")[0]);
                }
                catch
                {
                    Is_standardCircleAlarm = 0;
                }
                try
                {
                    Is_standardCircleNoPart = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Is_standardCircleNoPart")[0]);
                }
                catch
                {
                    Is_standardCircleNoPart = 0;
                }
                try
                {
                    Is_standardCircleBlock = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Is_standardCircleBlock")[0]);
                }
                catch
                {
                    Is_standardCircleBlock = 0;
                }

                try
                {
                    // IsWriteToPLC is reset to 0 on any read or parse failure.
                    IsWriteToPLC = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("IsWriteToPLC")[0]);
                }
                catch
                {
                    IsWriteToPLC = 0;
                }


                try
                {
                    // The source selector is 0 when missing. Which number selects which source is
                    // not decided in this class.
                    ConfigComingFrom_AccessOrSql = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("ConfigComingFrom_AccessOrSql")[0]);
                }
                catch
                {
                    ConfigComingFrom_AccessOrSql = 0;
                }

                #region MesServer
                try
                {
                    // String settings in this region fall back to "" rather than null.
                    MesServerName = System.Configuration.ConfigurationManager.AppSettings.GetValues("MesServerName")[0];
                }

                catch
                {
                    MesServerName = "";
                }
                try
                {
                    // This reads the same appSettings entry as MES_ServerIP in the next region,
                    // because key lookup ignores case. Both fields end up with identical text, or
                    // both with "".
                    MES_ServerIp = System.Configuration.ConfigurationManager.AppSettings.GetValues("MES_ServerIp")[0];
                }

                catch
                {
                    MES_ServerIp = "";
                }
                try
                {

                    // MES server port, 0 when its key is missing or not an integer.
                    MES_PortNum = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("MES_PortNum")[0]);
                }
                catch
                {
                    MES_PortNum = 0;
                }

                try
                {
                    MES_ReceivePortNum = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("MES_ReceivePortNum")[0]);
                }
                catch
                {
                    MES_ReceivePortNum = 0;
                }
                try
                {
                    MES_MarkPortNum = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("MES_MarkPortNum")[0]);
                }
                catch
                {
                    MES_MarkPortNum = 0;
                }


                try
                {
                    // The two heartbeat ports are read from separate keys, each falling back to 0.
                    MES_PortNum_HeatBeat_1 = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("MES_PortNum_HeatBeat_1")[0]);
                }

                catch
                {
                    MES_PortNum_HeatBeat_1 = 0;
                }
                try
                {
                    MES_PortNum_HeatBeat_0 = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("MES_PortNum_HeatBeat_0")[0]);
                }

                catch
                {
                    MES_PortNum_HeatBeat_0 = 0;
                }
                try
                {
                    Is_MachinePlan = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Is_MachinePlan")[0]);
                }
                catch
                {
                    Is_MachinePlan = 0;
                }

                #endregion MesServer

                #region  投送
                try
                {
                    // This is the second read of the entry already loaded into MES_ServerIp. A
                    // missing entry sets both fields to an empty string.
                    MES_ServerIP = System.Configuration.ConfigurationManager.AppSettings.GetValues("MES_ServerIP")[0];
                }

                catch
                {
                    MES_ServerIP = "";
                }

                try
                {
                    // The send and receive ports in this region all reset to 0 on failure.
                    MES_PortName = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("MES_PortName")[0]);
                }
                catch
                {
                    MES_PortName = 0;
                }
                try
                {
                    Port_MIS_Receive = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Port_MIS_Receive")[0]);
                }
                catch
                {
                    Port_MIS_Receive = 0;
                }
                try
                {

                    Port_MES_Receive = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Port_MES_Receive")[0]);
                }
                catch
                {
                    Port_MES_Receive = 0;
                }

                try
                {
                    Port_MES_Send = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Port_MES_Send")[0]);
                }
                catch
                {
                    Port_MES_Send = 0;
                }
                try
                {
                    Port_MES_BarCode = System.Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings.GetValues("Port_MES_BarCode")[0]);
                }
                catch
                {
                    Port_MES_BarCode = 0;
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Reached only by exceptions from statements outside the per-key try blocks, such
                // as the working-directory lookup. The settings assigned before the failure keep
                // their values, and the rest of the load is skipped for this construction.
                ApplicationLog.WriteLog(ex, "ApplicationConfig()");
            }

        }

        /// <summary>
        /// Backing field for the TagAdrDemo property further down, loaded from the TagAdrDemo key.
        /// </summary>
        private static int tagAdrDemo;

        /// <summary>
        /// 程序启动运行次数
        /// </summary>
        public static int RunCount
        {
            // Reflects the config value from the last load. Setting it changes only the value in
            // memory, not the file.
            get { return runCount; }
            set { runCount = value; }
        }

        private static int runCount;

        /// <summary>
        /// 端口1是否启用1启用0不启用
        /// </summary>
        public static int PortName_IsUsing
        {
            // Read from PortName_IsUsing as an integer. Any number is stored, not only 1 or 0.
            get { return portName_IsUsing; }
            set { portName_IsUsing = value; }
        }

        private static int portName_IsUsing;

        /// <summary>
        /// 端口2是否启用1启用0不启用
        /// </summary>
        public static int PortName2_IsUsing
        {
            get { return portName2_IsUsing; }
            set { portName2_IsUsing = value; }
        }

        private static int portName2_IsUsing;

        /// <summary>
        /// 是否显示零碎件修理原因对话框
        /// </summary>
        public static int IsShowWriteRepareReasonDialog
        {
            // Integer switch from IsShowWriteRepareReasonDialog, 0 on the first load when missing.
            get { return isShowWriteRepareReasonDialog; }
            set { isShowWriteRepareReasonDialog = value; }
        }

        private static int isShowWriteRepareReasonDialog;

        public static String OpNameGuid
        {
            // OpNameGuid is not loaded from configuration. It is null until a caller assigns it.
            get { return opNameGuid; }
            set { opNameGuid = value; }
        }

        private static String opNameGuid;

        public static String ImageOpNameDir
        {
            // Loaded from ImageOpNameDir as raw directory text.
            get { return imageOpNameDir; }
            set { imageOpNameDir = value; }
        }

        private static String imageOpNameDir;

        public static string ConnectionString
        {
            // Receives the ConnectionString_MES text at load time, but is a separate field
            // afterwards. It is null if that key was never read successfully.
            get { return connectionString; }
            set { connectionString = value; }
        }

        private static String connectionString;

        public static String ConnectionString_MES
        {
            // Shared with ConnectionString_MesWork. Both properties read and write this one field.
            get { return connectionString_MES; }
            set { connectionString_MES = value; }
        }
        private static String connectionString_MES;

        public static String ConnectionString_Access
        {
            // Holds the configured ConnectionString_Access or, when that key is missing, the Jet
            // string pointing at MES.mdb in the working directory at load time.
            get { return connectionString_Access; }
            set { connectionString_Access = value; }
        }

        private static String connectionString_Access;
        
        public static String ConnectionString_Access_OpNameMainLine
        {
            // Not loaded by the constructor; null until a caller assigns it.
            get { return connectionString_Access_OpNameMainLine; }
            set { connectionString_Access_OpNameMainLine = value; }
        }
        private static String connectionString_Access_OpNameMainLine;

        public static String ConnectionString_Access_OpNameTraceCode
        {
            // Not loaded by the constructor; null until a caller assigns it.
            get { return connectionString_Access_OpNameTraceCode; }
            set { connectionString_Access_OpNameTraceCode = value; }
        }
        private static String connectionString_Access_OpNameTraceCode;


        public static String OpName
        {
            // Null when the OpName key is absent on the first load.
            get { return opName; }
            set { opName = value; }
        }

        private static String opName;

        public static String OpNameRepair
        {
            get { return opNameRepair; }
            set { opNameRepair = value; }
        }

        private static String opNameRepair;

        public static String OpNameType
        {
            get { return opNameType; }
            set { opNameType = value; }
        }

        private static String opNameType;

        public static String OpNameLineType
        {
            get { return opNameLineType; }
            set { opNameLineType = value; }
        }

        private static String opNameLineType;

        public static String CommandTypeF6
        {
            // Raw text from CommandTypeF6.
            get { return commandTypeF6; }
            set { commandTypeF6 = value; }
        }

        private static String commandTypeF6;



        /// <summary>
        /// 预拣货工序名称
        /// </summary>
        public static String OpNameOther
        {
            // Loaded from OpNameOther as text.
            get { return opNameOther; }
            set { opNameOther = value; }
        }

        private static String opNameOther;
        /// <summary>
        /// 预拣货工序名称前置的XML文件名
        /// </summary>
        public static String OpNameOtherFileName
        {
            // Not loaded from configuration; it is set only through this property.
            get { return opNameOtherFileName; }
            set { opNameOtherFileName = value; }
        }

        private static String opNameOtherFileName;


        /// <summary>
        /// 上线工序名称 如果为空则 缸盖上线工序为： CL001 out
        /// </summary>
        public static String OpNameMainLine
        {
            // The constructor does not load this value, so it is null until assigned.
            get { return opNameMainLine; }
            set { opNameMainLine = value; }
        }

        private static String opNameMainLine;

        /// <summary>
        /// 贴标工序名称  如果为空则 缸盖贴标工序为： CL001 QA
        /// </summary>
        public static String OpNameTraceCode
        {
            // Also not loaded by the constructor; null until assigned.
            get { return opNameTraceCode; }
            set { opNameTraceCode = value; }
        }

        private static String opNameTraceCode;

        /// <summary>
        /// 端口1
        /// </summary>
        public static String PortName
        {
            get { return portName; }
            set { portName = value; }
        }

        private static String portName;

        /// <summary>
        /// 端口2
        /// </summary>
        public static String PortName2
        {
            get { return portName2; }
            set { portName2 = value; }
        }

        private static String portName2;

        /// <summary>
        /// 扫描枪输出的条码格式
        /// </summary>
        public static String ScannerType
        {
            // Format text stored without parsing.
            get { return scannerType; }
            set { scannerType = value; }
        }

        private static String scannerType;

        /// <summary>
        /// 扫描枪输出的条码格式
        /// </summary>
        public static String ScannerType2
        {
            get { return scannerType2; }
            set { scannerType2 = value; }
        }

        private static String scannerType2;

        /// <summary>
        /// 截取扫描枪输出的条码的方式  0不截取
        ///                             1截取第一个条码
        ///                             2截取第二个条码
        ///                             3截取前11位
        ///                             4截取左12位右12位的右12位条码
        ///                             5左12位条码+前8位工序代码
        ///                             6主编码截取 （开头第3位到结尾第20位）
        ///                             8
        ///                             9扫描进入的工序编码处理
        ///                             10截取后12位
        ///                             11当长度>8 需要截取后8位
        /// </summary>
        public static int ScannerTrim
        {
            // Any read failure resets this to 0. The value is not range-checked, so a code outside
            // the listed modes, such as 7, is stored unchanged.
            get { return scannerTrim; }
            set { scannerTrim = value; }
        }

        private static int scannerTrim;//扫描进入的条码截取方式的代码

        /// <summary>
        /// 扫描枪2输出的条码的方式  0不截取
        ///                             1截取第一个条码
        ///                             2截取第二个条码
        ///                             3截取前11位
        ///                             4截取左12位右12位的右12位条码
        ///                             5左12位条码+前8位工序代码
        ///                             6工序代码截取
        ///                             8
        ///                             9扫描进入的工序编码处理
        ///                             10截取后12位
        /// </summary>
        public static int ScannerTrim2
        {
            // Same storage rule as ScannerTrim for the second scanner.
            get { return scannerTrim2; }
            set { scannerTrim2 = value; }
        }

        private static int scannerTrim2;//扫描进入的条码截取方式的代码

        /// <summary>
        /// 是否选用MES服务器（MES服务器一直运行），如果是则 1，如果否则为0 
        /// </summary>
        public static String IsSharePC
        {
            // String flag; a missing key gives "0" rather than null.
            get { return isSharePC; }
            set { isSharePC = value; }
        }

        private static String isSharePC;

        /// <summary>
        /// 是否判断准拣货动作
        /// </summary>
        public static int IsPrepareOpNameForCap
        {
            // Parsed as an int, while the related connection string below is text from a separate
            // key.
            get { return isPrepareOpNameForCap; }
            set { isPrepareOpNameForCap = value; }
        }

        private static int isPrepareOpNameForCap;

        public static String ConnectionString_Access_IsPrepareOpNameForCap
        {
            get { return connectionString_Access_IsPrepareOpNameForCap; }
            set { connectionString_Access_IsPrepareOpNameForCap = value; }
        }

        private static String connectionString_Access_IsPrepareOpNameForCap;

        /// <summary>
        /// 是否不需要检查主材料是否下线
        /// </summary>
        public static String IsVerifyDefaultMaterial
        {
            // String flag with fallback "0".
            get { return isVerifyDefaultMaterial; }
            set { isVerifyDefaultMaterial = value; }
        }

        private static String isVerifyDefaultMaterial;

        /// <summary>
        /// 是否是使用OPC连接数据库
        /// </summary>
        public static String IsOpcXml
        {
            // String flag with no fallback; null when absent on the first load.
            get { return isOpcXml; }
            set { isOpcXml = value; }
        }

        private static String isOpcXml;

        /// <summary>
        /// 是否是使用WebService方式
        /// </summary>
        public static String IsWebService
        {
            get { return isWebService; }
            set { isWebService = value; }
        }

        private static String isWebService;

        /// <summary>
        /// 网络Opc的Server"\\***.***.****.***"
        /// </summary>
        public static String OpcXmlServer
        {
            // Server path text stored exactly as configured.
            get { return opcXmlServer; }
            set { opcXmlServer = value; }
        }

        private static String opcXmlServer;

        public static String MachineType
        {
            // MachineType, TransferLineType and OpType are not loaded from configuration. They
            // hold null until a caller assigns them.
            get { return machineType; }
            set { machineType = value; }
        }

        private static String machineType;

        public static String TransferLineType
        {
            get { return transferLineType; }
            set { transferLineType = value; }
        }
        private static String transferLineType;


        public static String OpType
        {
            get { return opType; }
            set { opType = value; }
        }

        private static String opType;


        /// <summary>
        /// 密码
        /// </summary>
        public static String Password
        {
            // Held in memory as the text read from the Password key.
            get { return password; }
            set { password = value; }
        }

        private static String password;

        /// <summary>
        /// 组长卡
        /// </summary>
        public static String LeaderCode
        {
            get { return leaderCode; }
            set { leaderCode = value; }
        }

        private static String leaderCode;

        public static int Time_Alarm
        {
            // Time_Alarm and the other Time_ values are loaded with Int32.Parse. They keep their
            // earlier value, 0 on the first load, when the key is missing.
            get { return time_Alarm; }
            set { time_Alarm = value; }
        }

        private static int time_Alarm;

        public static int Time_EngineTrace
        {
            get { return time_EngineTrace; }
            set { time_EngineTrace = value; }
        }

        private static int time_EngineTrace;

        /// <summary>
        /// 设备状态瞬间情况  1分钟运行时间
        /// </summary>
        public static int Time_HeartBeat
        {

            // Loaded from Time_HeartBeat; no unit is applied by this class.
            get { return time_HeartBeat; }
            set { time_HeartBeat = value; }
        }

        private static int time_HeartBeat;

        /// <summary>
        /// 设备状态真实运行时间  1分钟运行时间
        /// </summary>
        public static int Time_MachineStatus
        {
            get { return time_MachineStatus; }
            set { time_MachineStatus = value; }
        }

        private static int time_MachineStatus;

        /// <summary>
        /// 上件完成 1分钟运行时间
        /// </summary>
        public static int Time_PartPalletStatus
        {
            get { return time_PartPalletStatus; }
            set { time_PartPalletStatus = value; }
        }

        private static int time_PartPalletStatus;

        /// <summary>
        /// 显示工序名称 1分钟运行时间
        /// </summary>
        public static int Time_EngineStatus_OpName
        {
            get { return time_EngineStatus_OpName; }
            set { time_EngineStatus_OpName = value; }
        }

        private static int time_EngineStatus_OpName;

        /// <summary>
        /// 显示呼叫的延迟时间  1分钟
        /// </summary>
        public static int Time_DelayCallTime
        {
            get { return time_DelayCallTime; }
            set { time_DelayCallTime = value; }
        }

        private static int time_DelayCallTime;



        public static int TagAdrDemo
        {
            // Loaded from the TagAdrDemo key at construction.
            get { return tagAdrDemo; }
            set { tagAdrDemo = value; }
        }


        /// <summary>
        /// 记录追踪
        /// </summary>
        public static String TracingTraceFile
        {
            get { return tracingTraceFile; }
            set { tracingTraceFile = value; }
        }

        private static String tracingTraceFile;


        public static int ReadTimeout
        {
            // Integer read from ReadTimeout; no unit is applied here.
            get { return readTimeout; }
            set { readTimeout = value; }
        }

        private static int readTimeout;

        /// <summary>
        /// 分钟
        /// </summary>
        public static int HowTime
        {
            get { return howTime; }
            set { howTime = value; }
        }

        private static int howTime;

        public static int ByteTime
        {
            get { return byteTime; }
            set { byteTime = value; }
        }

        private static int byteTime;


        public static String OpcServer
        {
            // Loaded from OpcServer. OpcServerOther below is not loaded and stays null until set.
            get { return opcServer; }
            set { opcServer = value; }
        }

        private static String opcServer;

        public static String OpcServerOther
        {
            get { return opcServerOther; }
            set { opcServerOther = value; }
        }

        private static String opcServerOther;

        /// <summary>
        /// 主材料编码
        /// </summary>
        public static String MainMaterialCode
        {
            // MainMaterialCode and PartType are not loaded by the constructor; they are set only
            // through their properties.
            get { return mainMaterialCode; }
            set { mainMaterialCode = value; }
        }

        private static String mainMaterialCode;

        /// <summary>
        /// 工件类型
        /// </summary>
        public static String PartType
        {
            get { return partType; }
            set { partType = value; }
        }

        private static String partType;

        /// <summary>
        /// 周期对应目标产量
        /// </summary>
        public static int CycleTargetCycleTime
        {
            // Not loaded from configuration; it is 0 until assigned.
            get { return cycleTargetCycleTime; }
            set { cycleTargetCycleTime = value; }
        }

        private static int cycleTargetCycleTime;

        /// <summary>
        /// 目标产量对应与周期内的总分钟数
        /// </summary>
        public static int TargetTime
        {
            // Read from TargetTime at load. SetTargetTime writes the file but not this field, so
            // after such a call the two differ until this property is set or the config is
            // reloaded.
            get { return targetTime; }
            set { targetTime = value; }
        }

        private static int targetTime;

        public static String PrintBarCodeDir
        {
            get { return printBarCodeDir; }
            set { printBarCodeDir = value; }
        }

        private static String printBarCodeDir;

        public static String GuideBookIP
        {
            // Raw text; no address parsing happens here.
            get { return guideBookIP; }
            set { guideBookIP = value; }
        }

        private static String guideBookIP;

        /// <summary>
        /// 是否存在MES
        /// </summary>
        public static String IsExistMES
        {
            // String flag; null when the IsExistMES key is absent on the first load.
            get { return isExistMES; }
            set { isExistMES = value; }
        }

        private static String isExistMES;




        /// <summary>
        /// 是否将机台报警信息保存到MES服务器上QualityData表中
        /// </summary>
        public static String IsSaveQualityData_MIS
        {
            // String flag from IsSaveQualityData_MIS; null when missing on the first load.
            get { return isSaveQualityData_MIS; }
            set { isSaveQualityData_MIS = value; }
        }

        private static String isSaveQualityData_MIS;

        /// <summary>
        /// 是否将机台报警信息保存到MES服务器上 机台状态瞬时状态表中
        /// </summary>
        public static String IsSaveQualityData_MIS_MachineStatus
        {
            get { return isSaveQualityData_MIS_MachineStatus; }
            set { isSaveQualityData_MIS_MachineStatus = value; }
        }

        private static String isSaveQualityData_MIS_MachineStatus;

        /// <summary>
        /// 是否将机台报警信息保存到MES服务器上 机台Alarm表中
        /// </summary>
        public static String IsSaveQualityData_MIS_Alarm
        {
            get { return isSaveQualityData_MIS_Alarm; }
            set { isSaveQualityData_MIS_Alarm = value; }
        }

        private static String isSaveQualityData_MIS_Alarm;

        /// <summary>
        /// 是否将机台报警信息保存到MES服务器上 机台瞬时状态表中TargetTime字段为1
        /// </summary>
        public static String IsSaveQualityData_MIS_TargetTime
        {
            get { return isSaveQualityData_MIS_TargetTime; }
            set { isSaveQualityData_MIS_TargetTime = value; }
        }

        private static String isSaveQualityData_MIS_TargetTime;

        /// <summary>
        /// 是否将MIS上的的质量数据保存到MES服务器上QualityData表中
        /// </summary>
        public static String IsSaveQualityData_MES
        {
            // String flag from IsSaveQualityData_MES with the same null-on-missing rule.
            get { return isSaveQualityData_MES; }
            set { isSaveQualityData_MES = value; }
        }

        private static String isSaveQualityData_MES;


        /// <summary>
        /// 是否将MIS(MIS)上的的质量数据反馈到本地质量数据表
        /// </summary>
        public static String IsSaveQualityData_MaterialCall_MIS
        {
            get { return isSaveQualityData_MaterialCall_MIS; }
            set { isSaveQualityData_MaterialCall_MIS = value; }
        }

        private static String isSaveQualityData_MaterialCall_MIS;


        /// <summary>
        /// 是否将MES上的的质量数据反馈到本地质量数据表
        /// </summary>
        public static String IsSaveQualityData_MaterialCall_MES
        {
            get { return isSaveQualityData_MaterialCall_MES; }
            set { isSaveQualityData_MaterialCall_MES = value; }
        }

        private static String isSaveQualityData_MaterialCall_MES;


        /// <summary>
        /// 是否将MES上的的质量数据反馈到本地质量数据表
        /// </summary>
        public static String IsSaveQualityData_FaultCall_MES
        {
            get { return isSaveQualityData_FaultCall_MES; }
            set { isSaveQualityData_FaultCall_MES = value; }
        }

        private static String isSaveQualityData_FaultCall_MES;//是否将MES上的的质量数据反馈到本地质量数据表

        /// <summary>
        /// 是否将MIS(MIS)上的的质量数据反馈到本地质量数据表
        /// </summary>
        public static String IsSaveQualityData_FaultCall_MIS
        {
            get { return isSaveQualityData_FaultCall_MIS; }
            set { isSaveQualityData_FaultCall_MIS = value; }
        }

        private static String isSaveQualityData_FaultCall_MIS;//是否将MIS上的的质量数据反馈到本地质量数据表

        /// <summary>
        /// 是否将MES上的的质量数据反馈到本地质量数据表
        /// </summary>
        public static String IsSaveQualityData_DelayCall_MES
        {
            get { return isSaveQualityData_DelayCall_MES; }
            set { isSaveQualityData_DelayCall_MES = value; }
        }

        private static String isSaveQualityData_DelayCall_MES;//是否将MES上的的质量数据反馈到本地质量数据表

        /// <summary>
        /// 是否将MIS(MIS)上的的质量数据反馈到本地质量数据表
        /// </summary>
        public static String IsSaveQualityData_DelayCall_MIS
        {
            get { return isSaveQualityData_DelayCall_MIS; }
            set { isSaveQualityData_DelayCall_MIS = value; }
        }

        private static String isSaveQualityData_DelayCall_MIS;//是否将MIS上的的质量数据反馈到本地质量数据表

        /// <summary>
        /// 是否将状态瞬间存储MES服务器MachineInstantStatus
        /// </summary>
        public static String IsSaveHeartBeatMIS_MIS
        {
            // Heartbeat flag text, loaded from IsSaveHeartBeatMIS_MIS.
            get { return isSaveHeartBeatMIS_MIS; }
            set { isSaveHeartBeatMIS_MIS = value; }
        }

        private static String isSaveHeartBeatMIS_MIS;//是否将MIS上的的瞬间状态数据反馈到本地质量数据表

        /// <summary>
        /// 是否将状态瞬间存储MES服务器MachineInstantStatus
        /// </summary>
        public static String IsSaveHeartBeatMIS_MES
        {
            get { return isSaveHeartBeatMIS_MES; }
            set { isSaveHeartBeatMIS_MES = value; }
        }

        private static String isSaveHeartBeatMIS_MES;//是否将MIS上的的瞬间状态数据反馈到本地质量数据表


        #region boardproject-matLocation
        public static String ConnectionStringPIS_NEW_Value
        {
            // Wraps the public connectionStringPIS_NEW_Value field, so the value can also be
            // changed directly without going through this property.
            get { return connectionStringPIS_NEW_Value; }
            set { connectionStringPIS_NEW_Value = value; }
        }
        #endregion boardproject-matLocation

        #region  andon图片生成

        /// <summary>
        /// 背景色
        /// </summary>
        public static String AndonImage_BackGroundColor
        {
            // Color kept as configured text; no conversion to a color type happens here.
            get { return andonImage_BackGroundColor; }
            set { andonImage_BackGroundColor = value; }
        }

        private static String andonImage_BackGroundColor;//背景色


        /// <summary>
        /// 边框的宽度   描边宽度
        /// </summary>
        public static int AndonImage_frameWidth
        {
            // Raw integer width from config, 0 when absent on the first load.
            get { return andonImage_frameWidth; }
            set { andonImage_frameWidth = value; }
        }

        private static int andonImage_frameWidth;

        public static int AndonImage_fontSize
        {
            get { return andonImage_fontSize; }
            set { andonImage_fontSize = value; }
        }

        private static int andonImage_fontSize;

        public static int AndonImage_fontSize_OpName
        {
            get { return andonImage_fontSize_OpName; }
            set { andonImage_fontSize_OpName = value; }
        }

        private static int andonImage_fontSize_OpName;

        public static int AndonImage_width
        {
            // Image width and height are integers and are not checked to be positive.
            get { return andonImage_width; }
            set { andonImage_width = value; }
        }

        private static int andonImage_width;

        public static int AndonImage_height
        {
            get { return andonImage_height; }
            set { andonImage_height = value; }
        }

        private static int andonImage_height;

        public static String AndonImage_drawPointX
        {
            // Coordinates are strings here, even though width and height are ints.
            get { return andonImage_drawPointX; }
            set { andonImage_drawPointX = value; }
        }

        private static String andonImage_drawPointX;

        public static String AndonImage_drawPointY
        {
            get { return andonImage_drawPointY; }
            set { andonImage_drawPointY = value; }
        }

        private static String andonImage_drawPointY;

        public static String AndonImage_drawPoint_OpNameX
        {
            get { return andonImage_drawPoint_OpNameX; }
            set { andonImage_drawPoint_OpNameX = value; }
        }

        private static String andonImage_drawPoint_OpNameX;

        public static String AndonImage_drawPoint_OpNameY
        {
            get { return andonImage_drawPoint_OpNameY; }
            set { andonImage_drawPoint_OpNameY = value; }
        }

        private static String andonImage_drawPoint_OpNameY;

        public static int AndonImage_listView_DelayCallCount
        {
            // Integer from AndonImage_listView_DelayCallCount, 0 when absent on the first load.
            get { return andonImage_listView_DelayCallCount; }
            set { andonImage_listView_DelayCallCount = value; }
        }

        private static int andonImage_listView_DelayCallCount;

        public static int AndonImage_SetListViewSpacingX//列的间隔
        {
            get { return andonImage_SetListViewSpacingX; }
            set { andonImage_SetListViewSpacingX = value; }
        }

        private static int andonImage_SetListViewSpacingX;//列的间隔

        public static int AndonImage_SetListViewSpacingY//行的间隔
        {
            get { return andonImage_SetListViewSpacingY; }
            set { andonImage_SetListViewSpacingY = value; }
        }

        private static int andonImage_SetListViewSpacingY;//行的间隔


        /// <summary>
        /// 背景色
        /// </summary>
        public static String AndonImage_Color_M
        {
            // Per-state color text stored unconverted.
            get { return andonImage_Color_M; }
            set { andonImage_Color_M = value; }
        }

        private static String andonImage_Color_M;//背景色

        /// <summary>
        /// 背景色
        /// </summary>
        public static String AndonImage_Color_R
        {
            get { return andonImage_Color_R; }
            set { andonImage_Color_R = value; }
        }

        private static String andonImage_Color_R;//背景色

        /// <summary>
        /// 背景色
        /// </summary>
        public static String AndonImage_Color_Y
        {
            get { return andonImage_Color_Y; }
            set { andonImage_Color_Y = value; }
        }

        private static String andonImage_Color_Y;//背景色

        public static String AndonImage_TEXT_M
        {
            // Label text stored verbatim.
            get { return andonImage_TEXT_M; }
            set { andonImage_TEXT_M = value; }
        }

        private static String andonImage_TEXT_M;

        public static String AndonImage_TEXT_R
        {
            get { return andonImage_TEXT_R; }
            set { andonImage_TEXT_R = value; }
        }

        private static String andonImage_TEXT_R;

        public static String AndonImage_TEXT_Y
        {
            get { return andonImage_TEXT_Y; }
            set { andonImage_TEXT_Y = value; }
        }

        private static String andonImage_TEXT_Y;

        /// <summary>
        /// LED屏显示模式
        /// </summary>
        public static int AndonImage_LEDSHOW_STYLE
        {
            // Display mode code stored without validation.
            get { return andonImage_LEDSHOW_STYLE; }
            set { andonImage_LEDSHOW_STYLE = value; }
        }

        private static int andonImage_LEDSHOW_STYLE;//LED屏显示模式

        /// <summary>
        /// 显示交替时间
        /// </summary>
        public static int AndonImage_LEDSHOW_AlternateTime_ShowProduct
        {
            // Alternate time as an integer; no unit is applied by this class.
            get { return andonImage_LEDSHOW_AlternateTime_ShowProduct; }
            set { andonImage_LEDSHOW_AlternateTime_ShowProduct = value; }
        }

        private static int andonImage_LEDSHOW_AlternateTime_ShowProduct;

        /// <summary>
        /// 显示交替时间
        /// </summary>
        public static int AndonImage_LEDSHOW_AlternateTime_ShowAndon
        {
            get { return andonImage_LEDSHOW_AlternateTime_ShowAndon; }
            set { andonImage_LEDSHOW_AlternateTime_ShowAndon = value; }
        }

        private static int andonImage_LEDSHOW_AlternateTime_ShowAndon;

        public static int AndonImage_LEDSHOW_Continue_ShowAndon
        {
            // Integer from AndonImage_LEDSHOW_Continue_ShowAndon.
            get { return andonImage_LEDSHOW_Continue_ShowAndon; }
            set { andonImage_LEDSHOW_Continue_ShowAndon = value; }
        }

        private static int andonImage_LEDSHOW_Continue_ShowAndon;

        public static int AndonImage_LEDSHOW_DelayCall_Triger
        {
            // Trigger values are integers stored without range checks.
            get { return andonImage_LEDSHOW_DelayCall_Triger; }
            set { andonImage_LEDSHOW_DelayCall_Triger = value; }
        }

        private static int andonImage_LEDSHOW_DelayCall_Triger;

        public static int AndonImage_LEDSHOW_Product_Triger
        {
            get { return andonImage_LEDSHOW_Product_Triger; }
            set { andonImage_LEDSHOW_Product_Triger = value; }
        }

        private static int andonImage_LEDSHOW_Product_Triger;
        #endregion  andon图片生成

        #region CS端口配置


        /// <summary>
        /// 打标端口间隔号8RS-232通信
        /// </summary>
        public static int DupPort_Printer_Cap
        {
            // Port number from its own key, 0 on the first load when missing.
            get { return dupPort_Printer_Cap; }
            set { dupPort_Printer_Cap = value; }
        }

        private static int dupPort_Printer_Cap;


        /// <summary>
        /// 零件出机测试端口间隔号8RS-232通信
        /// </summary>
        public static int DupPort_Printer_Engine_Launch
        {
            get { return dupPort_Printer_Engine_Launch; }
            set { dupPort_Printer_Engine_Launch = value; }
        }

        private static int dupPort_Printer_Engine_Launch;


        /// <summary>
        /// 冷试工件获取间隔号8RS-232通信
        /// </summary>
        public static int DupPort_Printer_Engine_Actual
        {
            get { return dupPort_Printer_Engine_Actual; }
            set { dupPort_Printer_Engine_Actual = value; }
        }

        private static int dupPort_Printer_Engine_Actual;

        /// <summary>
        /// 打标流程显示MIS端口8RS-232通信
        /// </summary>
        public static int DupPort_MIS_ShowToLED_ProductCount
        {
            get { return dupPort_MIS_ShowToLED_ProductCount; }
            // LED port number; its enable flag is a separate setting.
            set { dupPort_MIS_ShowToLED_ProductCount = value; }
        }

        private static int dupPort_MIS_ShowToLED_ProductCount;

        /// <summary>
        /// 显示Andon开机MIS端口8RS-232通信
        /// </summary>
        public static int DupPort_MIS_ShowToLED_Andon
        {
            get { return dupPort_MIS_ShowToLED_Andon; }
            set { dupPort_MIS_ShowToLED_Andon = value; }
        }

        private static int dupPort_MIS_ShowToLED_Andon;

        /// <summary>
        /// 打标端口间隔号8协议
        /// </summary>
        public static int DupPort_MES_Printer_Cap
        {
            get { return dupPort_MES_Printer_Cap; }
            set { dupPort_MES_Printer_Cap = value; }
        }

        private static int dupPort_MES_Printer_Cap;


        /// <summary>
        /// 测试端口间隔号8协议
        /// </summary>
        public static int DupPort_MES_Printer_Engine_Launch
        {
            get { return dupPort_MES_Printer_Engine_Launch; }
            set { dupPort_MES_Printer_Engine_Launch = value; }
        }

        private static int dupPort_MES_Printer_Engine_Launch;


        /// <summary>
        /// 呼叫求救端口间隔号8协议
        /// </summary>
        public static int DupPort_MES_Help_Calling
        {
            // Help calling port, loaded independently of its _IsUsing flag.
            get { return dupPort_MES_Help_Calling; }
            set { dupPort_MES_Help_Calling = value; }
        }

        private static int dupPort_MES_Help_Calling;


        /// <summary>
        /// 呼叫求救端口间隔号8协议
        /// </summary>
        public static int DupPort_MES_Help_Recieve
        {
            get { return dupPort_MES_Help_Recieve; }
            set { dupPort_MES_Help_Recieve = value; }
        }

        private static int dupPort_MES_Help_Recieve;

        /// <summary>
        /// 监控报警端口间隔号8协议
        /// </summary>
        public static int DupPort_Recieve_Monitor
        {
            get { return dupPort_Recieve_Monitor; }
            set { dupPort_Recieve_Monitor = value; }
        }

        private static int dupPort_Recieve_Monitor;

        /// <summary>
        /// 其他端口1间隔号8协议
        /// </summary>
        public static int DupPort_MES_Other1
        {
            // Each Other port has its own key and flag, read in the same way.
            get { return dupPort_MES_Other1; }
            set { dupPort_MES_Other1 = value; }
        }

        private static int dupPort_MES_Other1;
        /// <summary>
        /// 其他端口1间隔号8协议
        /// </summary>
        public static int DupPort_MES_Other2
        {
            get { return dupPort_MES_Other2; }
            set { dupPort_MES_Other2 = value; }
        }

        private static int dupPort_MES_Other2;
        /// <summary>
        /// 其他端口1间隔号8协议
        /// </summary>
        public static int DupPort_MES_Other3
        {
            get { return dupPort_MES_Other3; }
            set { dupPort_MES_Other3 = value; }
        }

        private static int dupPort_MES_Other3;
        /// <summary>
        /// 其他端口1间隔号8协议
        /// </summary>
        public static int DupPort_MES_Other4
        {
            get { return dupPort_MES_Other4; }
            set { dupPort_MES_Other4 = value; }
        }

        private static int dupPort_MES_Other4;
        /// <summary>
        /// 其他端口1间隔号8协议
        /// </summary>
        public static int DupPort_MES_Other5
        {
            get { return dupPort_MES_Other5; }
            set { dupPort_MES_Other5 = value; }
        }

        private static int dupPort_MES_Other5;
        /// <summary>
        /// 其他端口1间隔号8协议
        /// </summary>
        public static int DupPort_MES_Other6
        {
            get { return dupPort_MES_Other6; }
            set { dupPort_MES_Other6 = value; }
        }

        private static int dupPort_MES_Other6;

        /// <summary>
        /// 端口间隔号8RS-232通信是否启用1启用0不启用
        /// </summary>
        public static int DupPort_Printer_Cap_IsUsing
        {
            // Enable flag for DupPort_Printer_Cap, read from its own key. Any integer is stored,
            // not only 1 or 0.
            get { return dupPort_Printer_Cap_IsUsing; }
            set { dupPort_Printer_Cap_IsUsing = value; }
        }

        private static int dupPort_Printer_Cap_IsUsing;

        /// <summary>
        /// 端口间隔号8RS-232通信是否启用1启用0不启用
        /// </summary>
        public static int DupPort_Printer_Engine_Launch_IsUsing
        {
            get { return dupPort_Printer_Engine_Launch_IsUsing; }
            set { dupPort_Printer_Engine_Launch_IsUsing = value; }
        }

        private static int dupPort_Printer_Engine_Launch_IsUsing;

        /// <summary>
        /// 端口间隔号8RS-232通信是否启用1启用0不启用
        /// </summary>
        public static int DupPort_Printer_Engine_Actual_IsUsing
        {
            get { return dupPort_Printer_Engine_Actual_IsUsing; }
            set { dupPort_Printer_Engine_Actual_IsUsing = value; }
        }

        private static int dupPort_Printer_Engine_Actual_IsUsing;

        /// <summary>
        /// 端口间隔号8RS-232通信是否启用1启用0不启用
        /// </summary>
        public static int DupPort_MIS_ShowToLED_ProductCount_IsUsing
        {
            get { return dupPort_MIS_ShowToLED_ProductCount_IsUsing; }
            set { dupPort_MIS_ShowToLED_ProductCount_IsUsing = value; }
        }

        private static int dupPort_MIS_ShowToLED_ProductCount_IsUsing;

        /// <summary>
        /// 端口间隔号8RS-232通信是否启用1启用0不启用
        /// </summary>
        public static int DupPort_MIS_ShowToLED_Andon_IsUsing
        {
            get { return dupPort_MIS_ShowToLED_Andon_IsUsing; }
            set { dupPort_MIS_ShowToLED_Andon_IsUsing = value; }
        }

        private static int dupPort_MIS_ShowToLED_Andon_IsUsing;

        /// <summary>
        /// 端口间隔号8协议1启用0不启用
        /// </summary>
        public static int DupPort_MES_Printer_Cap_IsUsing
        {
            get { return dupPort_MES_Printer_Cap_IsUsing; }
            set { dupPort_MES_Printer_Cap_IsUsing = value; }
        }

        private static int dupPort_MES_Printer_Cap_IsUsing;

        /// <summary>
        /// 端口间隔号8协议1启用0不启用
        /// </summary>
        public static int DupPort_MES_Printer_Engine_Launch_IsUsing
        {
            get { return dupPort_MES_Printer_Engine_Launch_IsUsing; }
            set { dupPort_MES_Printer_Engine_Launch_IsUsing = value; }
        }

        private static int dupPort_MES_Printer_Engine_Launch_IsUsing;

        /// <summary>
        /// 端口间隔号8协议1启用0不启用
        /// </summary>
        public static int DupPort_MES_Help_Calling_IsUsing
        {
            // Integer flag with the same storage rule as the other DupPort flags.
            get { return dupPort_MES_Help_Calling_IsUsing; }
            set { dupPort_MES_Help_Calling_IsUsing = value; }
        }

        private static int dupPort_MES_Help_Calling_IsUsing;


        /// <summary>
        /// 端口间隔号8协议1启用0不启用
        /// </summary>
        public static int DupPort_MES_Help_Recieve_IsUsing
        {
            get { return dupPort_MES_Help_Recieve_IsUsing; }
            set { dupPort_MES_Help_Recieve_IsUsing = value; }
        }

        private static int dupPort_MES_Help_Recieve_IsUsing;

        /// <summary>
        /// 端口间隔号8协议1启用0不启用
        /// </summary>
        public static int DupPort_Recieve_Monitor_IsUsing
        {
            get { return dupPort_Recieve_Monitor_IsUsing; }
            set { dupPort_Recieve_Monitor_IsUsing = value; }
        }

        private static int dupPort_Recieve_Monitor_IsUsing;

        /// <summary>
        /// 端口间隔号8协议1启用0不启用
        /// </summary>
        public static int DupPort_MES_Other1_IsUsing
        {
            get { return dupPort_MES_Other1_IsUsing; }
            set { dupPort_MES_Other1_IsUsing = value; }
        }

        private static int dupPort_MES_Other1_IsUsing;
        /// <summary>
        /// 端口间隔号8协议1启用0不启用
        /// </summary>
        public static int DupPort_MES_Other2_IsUsing
        {
            get { return dupPort_MES_Other2_IsUsing; }
            set { dupPort_MES_Other2_IsUsing = value; }
        }

        private static int dupPort_MES_Other2_IsUsing;
        /// <summary>
        /// 端口间隔号8协议1启用0不启用
        /// </summary>
        public static int DupPort_MES_Other3_IsUsing
        {
            get { return dupPort_MES_Other3_IsUsing; }
            set { dupPort_MES_Other3_IsUsing = value; }
        }

        private static int dupPort_MES_Other3_IsUsing;
        /// <summary>
        /// 端口间隔号8协议1启用0不启用
        /// </summary>
        public static int DupPort_MES_Other4_IsUsing
        {
            get { return dupPort_MES_Other4_IsUsing; }
            set { dupPort_MES_Other4_IsUsing = value; }
        }

        private static int dupPort_MES_Other4_IsUsing;
        /// <summary>
        /// 端口间隔号8协议1启用0不启用
        /// </summary>
        public static int DupPort_MES_Other5_IsUsing
        {
            get { return dupPort_MES_Other5_IsUsing; }
            set { dupPort_MES_Other5_IsUsing = value; }
        }

        private static int dupPort_MES_Other5_IsUsing;
        /// <summary>
        /// 端口间隔号8协议1启用0不启用
        /// </summary>
        public static int DupPort_MES_Other6_IsUsing
        {
            get { return dupPort_MES_Other6_IsUsing; }
            set { dupPort_MES_Other6_IsUsing = value; }
        }

        private static int dupPort_MES_Other6_IsUsing;

        /// <summary>
        /// 端口
        /// </summary>
        public static int Port_Printer
        {
            // Printer port number, 0 on the first load when absent.
            get { return port_Printer; }
            set { port_Printer = value; }
        }

        private static int port_Printer;

        /// <summary>
        /// 端口是否启用1启用0不启用
        /// </summary>
        public static int Port_Printer_Mes_IsUsing
        {
            get { return port_Printer_Mes_IsUsing; }
            set { port_Printer_Mes_IsUsing = value; }
        }

        private static int port_Printer_Mes_IsUsing;

        /// <summary>
        /// 端口
        /// </summary>
        public static int Port_Printer_EngineGetOver
        {
            get { return port_Printer_EngineGetOver; }
            set { port_Printer_EngineGetOver = value; }
        }

        private static int port_Printer_EngineGetOver;

        /// <summary>
        /// 端口是否启用1启用0不启用
        /// </summary>
        public static int Port_Printer_EngineGetOver_Mes_IsUsing
        {
            get { return port_Printer_EngineGetOver_Mes_IsUsing; }
            set { port_Printer_EngineGetOver_Mes_IsUsing = value; }
        }

        private static int port_Printer_EngineGetOver_Mes_IsUsing;


        /// <summary>
        /// 端口
        /// </summary>
        public static int Port_ShowLED_OpType
        {
            // LED operation-type value from its own key.
            get { return port_ShowLED_OpType; }
            set { port_ShowLED_OpType = value; }
        }

        private static int port_ShowLED_OpType;

        /// <summary>
        /// 端口
        /// </summary>
        public static int Port_ShowLED_ProductCount
        {
            get { return port_ShowLED_ProductCount; }
            set { port_ShowLED_ProductCount = value; }
        }

        private static int port_ShowLED_ProductCount;

        /// <summary>
        /// 端口
        /// </summary>
        public static int Port_ShowLED_LedID
        {
            get { return port_ShowLED_LedID; }
            set { port_ShowLED_LedID = value; }
        }

        private static int port_ShowLED_LedID;

        /// <summary>
        /// 端口是否启用1启用0不启用
        /// </summary>
        public static int Port_ShowLED_ProductCoun_Mes_IsUsing
        {
            get { return port_ShowLED_ProductCoun_Mes_IsUsing; }
            set { port_ShowLED_ProductCoun_Mes_IsUsing = value; }
        }

        private static int port_ShowLED_ProductCoun_Mes_IsUsing;

        /// <summary>
        /// 端口
        /// </summary>
        public static int Port_ShowLED_Andon
        {
            get { return port_ShowLED_Andon; }
            set { port_ShowLED_Andon = value; }
        }

        private static int port_ShowLED_Andon;

        /// <summary>
        /// 端口
        /// </summary>
        public static int Port_ShowLED_AndonID
        {
            get { return port_ShowLED_AndonID; }
            set { port_ShowLED_AndonID = value; }
        }

        private static int port_ShowLED_AndonID;

        /// <summary>
        /// 端口是否启用1启用0不启用
        /// </summary>
        public static int Port_ShowLED_Andon_IsUsing
        {
            get { return port_ShowLED_Andon_IsUsing; }
            set { port_ShowLED_Andon_IsUsing = value; }
        }

        private static int port_ShowLED_Andon_IsUsing;

        /// <summary>
        /// 是否启动监控UDP
        /// </summary>
        public static int IsUsingUdpMonitor
        {
            // UDP monitor switch; 0 on the first load when absent.
            get { return isUsingUdpMonitor; }
            set { isUsingUdpMonitor = value; }
        }

        private static int isUsingUdpMonitor;

        #endregion CS端口配置

        /// <summary>
        /// KeyWord是服务器端输出数据为material时的关键字，只有在MIS服务器发送material数据时才处理，如果是设备直接
        /// 数据传过来的不用加，字符形式比如：material#sand#
        /// </summary>
        public static String KeyWord
        {
            // KeyWord text is stored whole. Any splitting on the # markers described above happens
            // in code that reads this property.
            get { return keyWord; }
            set { keyWord = value; }
        }

        
        private static String keyWord;

        /// <summary>
        /// 输出的Opc数据的前缀,且在前加上[]，最里层Opc连接字段
        /// </summary>
        public static String OpcServer_MIS
        {
            // Not loaded by the constructor; null until assigned.
            get { return opcServer_MIS; }
            set { opcServer_MIS = value; }
        }

        private static String opcServer_MIS;

        /// <summary>
        /// 获取本机IP地址
        /// </summary>
        /// <returns>本机IP地址</returns>
        private static string getIPAddress()
        {
            // Resolves this machine's host name and takes the first address in the returned list.
            // With several network adapters, which address comes first depends on the resolver's
            // order.
            try
            {
                // The type is written as System.Net.IPAddress because, inside this class, the
                // simple name IPAddress means the static string field. The Address property gives
                // the numeric IPv4 form and throws for an IPv6 entry, so an IPv6 first address
                // falls through to the catch.
                System.Net.IPAddress localIPAddress = new System.Net.IPAddress(
                    Dns.GetHostByName(Dns.GetHostName()).AddressList[0].Address);
                // ToString renders the address in dotted-decimal text.
                return localIPAddress.ToString();
            }
            catch
            {
                // The literal text "IPAddress" marks a failed lookup. Callers receive this string
                // instead of an exception or null.
                return "IPAddress";
            }
        }
    }
}
