/*
 * Holds one recorder's details together with a fixed table of camera registration slots. The
 * constructor fills the table with 32 blank slots up front, so code that reads or edits cameras
 * works on existing entries by index rather than adding them. The table is only reachable through
 * a read-only view, so its length stays 32 while each slot's fields remain writable.
 */
using System;
using System.Collections.Generic;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    /// <summary>
    /// Recorder Info structureを表すクラス
    /// </summary>
    public class RecorderStructure
    {
        protected RecorderInformation m_RecInfo;
        /// <summary>
        /// Sized to 32 in the constructor; no member shown adds or removes entries after that.
        /// </summary>
        protected List<RegistCameraInformation> m_RegistCamInfo;
        public RecorderInformation RecInfo
        {
            get
            {
                return m_RecInfo;
            }
            set
            {
                // There is no null check, so null can replace the default object created in the
                // constructor.
                m_RecInfo = value;
            }
        }
        public System.Collections.ObjectModel.ReadOnlyCollection<RegistCameraInformation> RegistCamInfo
        {
            get
            {
                // Each call wraps the live list in a new ReadOnlyCollection, so callers cannot add
                // or remove slots, but the slot objects are shared and changes to their properties
                // are seen by every holder of the list.
                return (new System.Collections.ObjectModel.ReadOnlyCollection<RegistCameraInformation>
                (m_RegistCamInfo));
            }
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RecorderStructure()
        {
            m_RecInfo = new RecorderInformation();
            m_RegistCamInfo = new List<RegistCameraInformation>(32);
            // Runs 32 times (i = 32 down to 1); i is only a counter, so every slot added is a
            // separate, identical blank object.
            for (uint i = 32; i > 0; i--)
            {
                m_RegistCamInfo.Add(new RegistCameraInformation());
            }
        }

        /// <summary>
        /// Recorder情報を表すクラス
        /// </summary>
        public class RecorderInformation
        {
            public Bus.AdminConsole.AcCommon.InfoIpAddr m_RecIpAddr;
            public String m_strRecModel;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public RecorderInformation()
            {
                m_RecIpAddr = new Bus.AdminConsole.AcCommon.InfoIpAddr();
                // Model stays null until set, so readers must allow for a missing model.
                m_strRecModel = null;
            }
        }

        /// <summary>
        /// 登録カメラ情報を表すクラス
        /// </summary>
        public class RegistCameraInformation
        {
            private string m_strUserName;
            private string m_strPassword;
            /// <summary>
            /// Holds the IPv4 address as a single int; both it and the port are 0 until assigned.
            /// </summary>
            private int m_nIpAddr;
            private int m_nHttpPortNo;

            private string m_strModel;
            private string m_strCameraTitle;

            public string UserName
            {
                get
                {
                    return m_strUserName;
                }
                set
                {
                    m_strUserName = value;
                }
            }
            public string Password
            {
                get
                {
                    return m_strPassword;
                }
                set
                {
                    m_strPassword = value;
                }
            }
            public int IPv4Address
            {
                get
                {
                    return m_nIpAddr;
                }
                set
                {
                    m_nIpAddr = value;
                }
            }
            public int HttpPortNo
            {
                get
                {
                    return m_nHttpPortNo;
                }
                set
                {
                    m_nHttpPortNo = value;
                }
            }

            public string ModelName
            {
                get
                {
                    return m_strModel;
                }
                set
                {
                    m_strModel = value;
                }
            }

            public string CameraTitle
            {
                get
                {
                    return m_strCameraTitle;
                }
                set
                {
                    m_strCameraTitle = value;
                }
            }

        }
    }
}
