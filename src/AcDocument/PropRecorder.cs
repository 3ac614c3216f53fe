using System;
using System.Xml;
using Lorvolin.Bus.AdminConsole.AcCommon;

namespace Lorvolin.Bus.AdminConsole.AcDocument
{
    /// <summary>
    /// Keys of the device-property values every device document answers through GetValue.
    /// </summary>
    public static class PropUnit
    {
        /// <summary>
        /// Keys common to all devices.
        /// </summary>
        public static class CommonPropertyKeys
        {
            /// <summary>
            /// The device's IPv4 addresses (InfoIpAddr[], one per network interface).
            /// </summary>
            public const string iipIpV4Address = "iipIpV4Address";
            /// <summary>
            /// The network interface type (int).
            /// </summary>
            public const string nMediaType = "nMediaType";
        }
    }

    /// <summary>
    /// A camera registered on a recorder.
    /// </summary>
    public class RegistCameraInfo
    {
        public string Title;
    }

    /// <summary>
    /// A user account of a recorder.
    /// </summary>
    public class RecorderUserAccount
    {
        public string UserName;
        public string Password;
    }

    /// <summary>
    /// Settings of an XML-setup recorder (ND200/ND300 family). The recorder's own setup
    /// document (AH.SetupInf, &lt;xml_data&gt;&lt;setupdata&gt;…) is the stored form; GetAll
    /// reads it into the fields and SetAll writes the fields back into it.
    /// </summary>
    public class PropRecorder : SADeviceProperty
    {
        /// <summary>
        /// Number of entries DefaultInitial gives each list.
        /// </summary>
        private const int SummerTimeCount = 2;
        private const int UserAccountCount = 16;
        private const int RegistCameraCount = 32;
        private const int SchRecDayCount = 7;
        private const int SchRecProgramCount = 8;
        private const int ConnectASM100HostCount = 8;

        /// <summary>
        /// Access to the setup document.
        /// </summary>
        public class AccessHelper
        {
            /// <summary>
            /// Path of the network block, which holds the ports the recorder keeps on upload.
            /// </summary>
            public const string NwBasePath = "setupdata/communicate/nwbase/";

            /// <summary>
            /// The recorder's setup document (root element xml_data).
            /// </summary>
            public XmlDocument SetupInf;

            public AccessHelper()
            {
                SetupInf = CreateEmptySetup();
            }

            /// <summary>
            /// A setup document with only its root and setupdata element.
            /// </summary>
            public static XmlDocument CreateEmptySetup()
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml("<xml_data><setupdata /></xml_data>");
                return doc;
            }

            /// <summary>
            /// The text of the element at a path below xml_data; null when it is missing.
            /// </summary>
            public string GetText(string path)
            {
                XmlNode node = SetupInf.SelectSingleNode("/xml_data/" + path);
                return null == node ? null : node.InnerText;
            }

            /// <summary>
            /// Sets the text of the element at a path below xml_data, creating the missing
            /// elements on the way.
            /// </summary>
            public void SetText(string path, string value)
            {
                XmlNode node = SetupInf.DocumentElement;
                foreach (string name in path.Split('/'))
                {
                    XmlNode child = node.SelectSingleNode(name);
                    if (null == child)
                    {
                        child = node.AppendChild(SetupInf.CreateElement(name));
                    }
                    node = child;
                }
                node.InnerText = value;
            }

            /// <summary>
            /// Removes the element at a path below xml_data, if any.
            /// </summary>
            public void Remove(string path)
            {
                XmlNode node = SetupInf.SelectSingleNode("/xml_data/" + path);
                if (null != node)
                {
                    node.ParentNode.RemoveChild(node);
                }
            }

            /// <summary>
            /// Number of item elements of a list element.
            /// </summary>
            public int CountItems(string path)
            {
                return SetupInf.SelectNodes("/xml_data/" + path + "/item").Count;
            }

            /// <summary>
            /// Address of network interface <paramref name="index"/> (nwbase/lanN/ipaddr) with
            /// the recorder's HTTP port (nwbase/httpport).
            /// </summary>
            public void GetInfoIpAddr(ref InfoIpAddr ipAddr, int index)
            {
                ipAddr = new InfoIpAddr(
                    ConvertIp.ToInt(GetText(NwBasePath + "lan" + index + "/ipaddr") ?? "0.0.0.0"),
                    ToInt(GetText(NwBasePath + "httpport")));
            }

            /// <summary>
            /// Registered camera <paramref name="index"/>.
            /// </summary>
            public void GetRegistCameraInfo(ref RegistCameraInfo info, int index)
            {
                info = new RegistCameraInfo();
                info.Title = GetText("setupdata/registcamera/item[" + (index + 1) + "]/title");
            }

            /// <summary>
            /// An element text as a number; 0 when empty or missing.
            /// </summary>
            public static int ToInt(string text)
            {
                return string.IsNullOrEmpty(text) ? 0 : Convert.ToInt32(text);
            }
        }

        private AccessHelper m_ah;
        private bool m_bLoaded;
        private int m_nLoadedModelNo;

        public int LineSpeed;
        public string NtpSvrIpAddr;
        public int NtpPollingTime;
        public int FmtViewDate;
        public int FmtViewTime;
        public int TimeZone;
        public int SummerTimeSwitch;
        public int[] SummerTime;
        public RecorderUserAccount AdminUserAcct;
        public RecorderUserAccount[] UserAcc;
        public int FtpPortNo;
        public RegistCameraInfo[] RegistCamera;
        public int EventBuzzer;
        public int[] SchRecDay;
        public int[] SchRecProgram;
        public int EmergencyRecTime;
        public int[] EmergencyRecRate;
        public string[] ConnectASM100IpHosts;
        public bool EnableNtp;
        public bool EnableUserAuth;
        public int RecordType;
        public bool EnableRecording;
        public int DestinationAlarmPortNum;
        public int DestinationAlarmRetryCnt;
        public bool EnableSiteAlarm;
        public int SiteAlarmPortNum;

        /// <summary>
        /// Time to set on the recorder after an upload; null = no clock setting.
        /// </summary>
        public DateTime? SetClock;

        public PropRecorder()
            : base()
        {
            DeviceType = SystemAdmin.eSaDeviceKinds.eREC;
            m_ah = new AccessHelper();
        }

        /// <summary>
        /// A deep copy: its own setup document, lists and accounts.
        /// </summary>
        public PropRecorder(PropRecorder source)
            : base()
        {
            if (null == source)
            {
                throw new ArgumentNullException("source");
            }
            DeviceType = SystemAdmin.eSaDeviceKinds.eREC;
            m_ah = new AccessHelper();
            m_ah.SetupInf = (XmlDocument)source.m_ah.SetupInf.Clone();
            ModelNo = source.ModelNo;
            m_bLoaded = source.m_bLoaded;
            m_nLoadedModelNo = source.m_nLoadedModelNo;
            SetClock = source.SetClock;
            // The fields round-trip through the copied document.
            if (null != source.AdminUserAcct)
            {
                source.WriteFields(m_ah);
            }
            ReadFields();
        }

        /// <summary>
        /// Access to the setup document.
        /// </summary>
        public AccessHelper AH
        {
            get { return m_ah; }
        }

        /// <summary>
        /// True when ModelNo was changed after the settings were made or read for another
        /// model; such settings cannot be uploaded.
        /// </summary>
        public bool f_change
        {
            get { return m_bLoaded && ModelNo != m_nLoadedModelNo; }
        }

        /// <summary>
        /// User name of the admin account, used to log in for the upload.
        /// </summary>
        public string LoginAdminUserName
        {
            get { return AdminUserAcct.UserName; }
        }

        /// <summary>
        /// Password of the admin account, used to log in for the upload.
        /// </summary>
        public string LoginAdminPassword
        {
            get { return AdminUserAcct.Password; }
        }

        /// <summary>
        /// Factory settings for ModelNo: an empty setup document with the default ports (HTTP
        /// 80, FTP 21), empty accounts and titles, and every switch off.
        /// </summary>
        public void DefaultInitial()
        {
            m_ah.SetupInf = AccessHelper.CreateEmptySetup();
            m_ah.SetText(AccessHelper.NwBasePath + "httpport", "80");
            m_ah.SetText(AccessHelper.NwBasePath + "mediatype", "0");
            for (int i = 0; i < 2; i++)
            {
                m_ah.SetText(AccessHelper.NwBasePath + "lan" + i + "/ipaddr", "0.0.0.0");
            }
            LineSpeed = 0;
            NtpSvrIpAddr = "";
            NtpPollingTime = 0;
            FmtViewDate = 0;
            FmtViewTime = 0;
            TimeZone = 0;
            SummerTimeSwitch = 0;
            SummerTime = new int[SummerTimeCount];
            AdminUserAcct = new RecorderUserAccount { UserName = "", Password = "" };
            UserAcc = new RecorderUserAccount[UserAccountCount];
            for (int i = 0; i < UserAcc.Length; i++)
            {
                UserAcc[i] = new RecorderUserAccount { UserName = "", Password = "" };
            }
            FtpPortNo = 21;
            RegistCamera = new RegistCameraInfo[RegistCameraCount];
            for (int i = 0; i < RegistCamera.Length; i++)
            {
                RegistCamera[i] = new RegistCameraInfo { Title = "" };
            }
            EventBuzzer = 0;
            SchRecDay = new int[SchRecDayCount];
            SchRecProgram = new int[SchRecProgramCount];
            EmergencyRecTime = 0;
            EmergencyRecRate = new int[RegistCameraCount];
            ConnectASM100IpHosts = new string[ConnectASM100HostCount];
            for (int i = 0; i < ConnectASM100IpHosts.Length; i++)
            {
                ConnectASM100IpHosts[i] = "";
            }
            EnableNtp = false;
            EnableUserAuth = false;
            RecordType = 0;
            EnableRecording = false;
            DestinationAlarmPortNum = 0;
            DestinationAlarmRetryCnt = 0;
            EnableSiteAlarm = false;
            SiteAlarmPortNum = 0;
            SetClock = null;
            WriteFields(m_ah);
            MarkLoaded();
        }

        /// <summary>
        /// Reads the fields from the setup document (after AH.SetupInf was replaced, e.g. by a
        /// download).
        /// </summary>
        public void GetAll()
        {
            ReadFields();
            MarkLoaded();
        }

        /// <summary>
        /// Writes the fields into the setup document (before it is uploaded or saved).
        /// </summary>
        public void SetAll()
        {
            WriteFields(m_ah);
        }

        /// <summary>
        /// The value of a PropUnit.CommonPropertyKeys key, read from the setup document; other
        /// keys go to the base document.
        /// </summary>
        public override object GetValue(object id)
        {
            if (PropUnit.CommonPropertyKeys.iipIpV4Address.Equals(id))
            {
                InfoIpAddr[] addrs = new InfoIpAddr[2];
                for (int i = 0; i < addrs.Length; i++)
                {
                    m_ah.GetInfoIpAddr(ref addrs[i], i);
                }
                return addrs;
            }
            if (PropUnit.CommonPropertyKeys.nMediaType.Equals(id))
            {
                return AccessHelper.ToInt(m_ah.GetText(AccessHelper.NwBasePath + "mediatype"));
            }
            return base.GetValue(id);
        }

        private void MarkLoaded()
        {
            m_bLoaded = true;
            m_nLoadedModelNo = ModelNo;
        }

        // Element names below setupdata: a scalar is <name>value</name>, a list is
        // <name><item>…</item>…</name>; FtpPortNo is the network block's ftpport.
        private void WriteFields(AccessHelper ah)
        {
            const string sd = "setupdata/";
            ah.SetText(AccessHelper.NwBasePath + "linespeed", LineSpeed.ToString());
            ah.SetText(AccessHelper.NwBasePath + "ftpport", FtpPortNo.ToString());
            ah.SetText(sd + "ntpsvripaddr", NtpSvrIpAddr);
            ah.SetText(sd + "ntppollingtime", NtpPollingTime.ToString());
            ah.SetText(sd + "fmtviewdate", FmtViewDate.ToString());
            ah.SetText(sd + "fmtviewtime", FmtViewTime.ToString());
            ah.SetText(sd + "timezone", TimeZone.ToString());
            ah.SetText(sd + "summertimeswitch", SummerTimeSwitch.ToString());
            WriteList(ah, sd + "summertime", SummerTime.Length, i => SummerTime[i].ToString(), null);
            ah.SetText(sd + "adminuseracct/username", AdminUserAcct.UserName);
            ah.SetText(sd + "adminuseracct/password", AdminUserAcct.Password);
            WriteList(ah, sd + "useracc", UserAcc.Length, i => UserAcc[i].UserName, "username");
            WriteList(ah, sd + "useracc", UserAcc.Length, i => UserAcc[i].Password, "password");
            WriteList(ah, sd + "registcamera", RegistCamera.Length, i => RegistCamera[i].Title, "title");
            ah.SetText(sd + "eventbuzzer", EventBuzzer.ToString());
            WriteList(ah, sd + "schrecday", SchRecDay.Length, i => SchRecDay[i].ToString(), null);
            WriteList(ah, sd + "schrecprogram", SchRecProgram.Length, i => SchRecProgram[i].ToString(), null);
            ah.SetText(sd + "emergencyrectime", EmergencyRecTime.ToString());
            WriteList(ah, sd + "emergencyrecrate", EmergencyRecRate.Length, i => EmergencyRecRate[i].ToString(), null);
            WriteList(ah, sd + "connectasm100iphosts", ConnectASM100IpHosts.Length, i => ConnectASM100IpHosts[i], null);
            ah.SetText(sd + "enablentp", EnableNtp.ToString());
            ah.SetText(sd + "enableuserauth", EnableUserAuth.ToString());
            ah.SetText(sd + "recordtype", RecordType.ToString());
            ah.SetText(sd + "enablerecording", EnableRecording.ToString());
            ah.SetText(sd + "destinationalarmportnum", DestinationAlarmPortNum.ToString());
            ah.SetText(sd + "destinationalarmretrycnt", DestinationAlarmRetryCnt.ToString());
            ah.SetText(sd + "enablesitealarm", EnableSiteAlarm.ToString());
            ah.SetText(sd + "sitealarmportnum", SiteAlarmPortNum.ToString());
        }

        private void ReadFields()
        {
            const string sd = "setupdata/";
            LineSpeed = AccessHelper.ToInt(m_ah.GetText(AccessHelper.NwBasePath + "linespeed"));
            FtpPortNo = AccessHelper.ToInt(m_ah.GetText(AccessHelper.NwBasePath + "ftpport"));
            NtpSvrIpAddr = m_ah.GetText(sd + "ntpsvripaddr") ?? "";
            NtpPollingTime = AccessHelper.ToInt(m_ah.GetText(sd + "ntppollingtime"));
            FmtViewDate = AccessHelper.ToInt(m_ah.GetText(sd + "fmtviewdate"));
            FmtViewTime = AccessHelper.ToInt(m_ah.GetText(sd + "fmtviewtime"));
            TimeZone = AccessHelper.ToInt(m_ah.GetText(sd + "timezone"));
            SummerTimeSwitch = AccessHelper.ToInt(m_ah.GetText(sd + "summertimeswitch"));
            SummerTime = ReadList(sd + "summertime", SummerTimeCount, null, AccessHelper.ToInt);
            AdminUserAcct = new RecorderUserAccount
            {
                UserName = m_ah.GetText(sd + "adminuseracct/username") ?? "",
                Password = m_ah.GetText(sd + "adminuseracct/password") ?? ""
            };
            string[] names = ReadList(sd + "useracc", UserAccountCount, "username", s => s);
            string[] passwords = ReadList(sd + "useracc", UserAccountCount, "password", s => s);
            UserAcc = new RecorderUserAccount[names.Length];
            for (int i = 0; i < UserAcc.Length; i++)
            {
                UserAcc[i] = new RecorderUserAccount { UserName = names[i], Password = passwords[i] };
            }
            string[] titles = ReadList(sd + "registcamera", RegistCameraCount, "title", s => s);
            RegistCamera = new RegistCameraInfo[titles.Length];
            for (int i = 0; i < RegistCamera.Length; i++)
            {
                RegistCamera[i] = new RegistCameraInfo { Title = titles[i] };
            }
            EventBuzzer = AccessHelper.ToInt(m_ah.GetText(sd + "eventbuzzer"));
            SchRecDay = ReadList(sd + "schrecday", SchRecDayCount, null, AccessHelper.ToInt);
            SchRecProgram = ReadList(sd + "schrecprogram", SchRecProgramCount, null, AccessHelper.ToInt);
            EmergencyRecTime = AccessHelper.ToInt(m_ah.GetText(sd + "emergencyrectime"));
            EmergencyRecRate = ReadList(sd + "emergencyrecrate", RegistCameraCount, null, AccessHelper.ToInt);
            ConnectASM100IpHosts = ReadList(sd + "connectasm100iphosts", ConnectASM100HostCount, null, s => s);
            EnableNtp = ToBool(m_ah.GetText(sd + "enablentp"));
            EnableUserAuth = ToBool(m_ah.GetText(sd + "enableuserauth"));
            RecordType = AccessHelper.ToInt(m_ah.GetText(sd + "recordtype"));
            EnableRecording = ToBool(m_ah.GetText(sd + "enablerecording"));
            DestinationAlarmPortNum = AccessHelper.ToInt(m_ah.GetText(sd + "destinationalarmportnum"));
            DestinationAlarmRetryCnt = AccessHelper.ToInt(m_ah.GetText(sd + "destinationalarmretrycnt"));
            EnableSiteAlarm = ToBool(m_ah.GetText(sd + "enablesitealarm"));
            SiteAlarmPortNum = AccessHelper.ToInt(m_ah.GetText(sd + "sitealarmportnum"));
        }

        // Writes count items (item[i]/sub when sub is given, else item[i] itself), dropping
        // items beyond count.
        private static void WriteList(AccessHelper ah, string path, int count, Func<int, string> value, string sub)
        {
            for (int i = ah.CountItems(path); i > count; i--)
            {
                ah.Remove(path + "/item[" + i + "]");
            }
            for (int i = ah.CountItems(path); i < count; i++)
            {
                XmlNode list = ah.SetupInf.SelectSingleNode("/xml_data/" + path);
                if (null == list)
                {
                    ah.SetText(path, "");
                    list = ah.SetupInf.SelectSingleNode("/xml_data/" + path);
                }
                list.AppendChild(ah.SetupInf.CreateElement("item"));
            }
            if (0 == count)
            {
                ah.SetText(path, "");
            }
            for (int i = 0; i < count; i++)
            {
                string item = path + "/item[" + (i + 1) + "]";
                ah.SetText(null == sub ? item : item + "/" + sub, value(i) ?? "");
            }
        }

        // Reads the items of a list (item[i]/sub when sub is given, else item[i] itself); a list
        // shorter than minCount is filled up with empty items.
        private T[] ReadList<T>(string path, int minCount, string sub, Func<string, T> convert)
        {
            int count = m_ah.CountItems(path);
            T[] values = new T[Math.Max(count, minCount)];
            for (int i = 0; i < values.Length; i++)
            {
                string item = path + "/item[" + (i + 1) + "]";
                values[i] = convert(i < count ? m_ah.GetText(null == sub ? item : item + "/" + sub) ?? "" : "");
            }
            return values;
        }

        private static bool ToBool(string text)
        {
            return bool.TrueString.Equals(text, StringComparison.OrdinalIgnoreCase);
        }
    }
}
