/*
 * Parses text that lists MAC addresses into port and MAC pairs for a family of switch controllers.
 * MNOCtrlM24PWR overrides the parser from MNOControl. Every other controller class here derives
 * from it with an empty constructor, so they all share the same parsing. The parser fills a list
 * of MacAddressInformation objects and reports its outcome as a code built by
 * DeviceCtrl.MakeDllRetCode.
 */
using System;
using System.Collections.Generic;
using Lorvolin.Bus.AdminConsole.AcCommon;

namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl.MNOSwitch
{
    /// <summary>
    /// Read-only pair of port number and MAC address strings; the constructor is the only place
    /// either value is set, and neither property has a setter.
    /// </summary>
    public class MacAddressInformation
    {
        private string m_portNo;
        private string m_macAdderss;

        public string PortNo
        {
            get
            {
                return m_portNo;
            }
        }

        public string MacAddress
        {
            get
            {
                return m_macAdderss;
            }
        }

        public MacAddressInformation(string portNo, string macAdderss)
        {
            m_portNo = portNo;
            m_macAdderss = macAdderss;
        }
    }

    public class MNOCtrlM24PWR : MNOControl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MNOCtrlM24PWR()
        {
        }

        /// <summary>
        /// MAC Address表示文字列を解析する
        /// </summary>
        /// <param name="macAddressText">MAC Address表示文字列</param>
        /// <param name="macList">Mac Addressリスト</param>
        /// <returns>処理結果</returns>
        protected override int AnalyzeShowMacAddressString(string macAddressText, ref List<MacAddressInformation> macList)
        {
            // Null or empty text returns the 9000/5001 code before macList is touched, so the
            // caller's list stays as it was.
            if (true == string.IsNullOrEmpty(macAddressText))
            {
                return DeviceCtrl.MakeDllRetCode(9000, 5001);
            }

            try
            {
                // The caller's list is replaced by a new one for any non-empty input; if an
                // exception occurs later, the caller keeps whatever entries were added before it.
                macList = new List<MacAddressInformation>();

                // Splitting on both CR and LF turns a CRLF pair into an empty element, which the
                // trim-and-skip step below discards.
                string[] macInfoLineArray = macAddressText.Split(new char[] { '\n', '\r' });

                foreach (string macInfoLine in macInfoLineArray)
                {
                    string lineText = macInfoLine.Trim();
                    if (true == string.IsNullOrEmpty(lineText))
                    {
                        continue;
                    }

                    // Only spaces separate words, so a tab stays inside a word; runs of spaces
                    // yield empty words, which are skipped.
                    string[] macInfoWordArray = lineText.Split(' ');

                    string[] macInfoWordArray2 = new string[2];
                    // The array always has two slots; a slot that no word fills stays null, which
                    // the checks below rely on. For "00:11:22:33:44:55   3   dynamic" the slots
                    // hold the MAC and "3", and the rest of the line is ignored.
                    int i = 0;
                    foreach (string word in macInfoWordArray)
                    {
                        if (true == string.IsNullOrEmpty(word))
                        {
                            continue;
                        }

                        macInfoWordArray2[i] = word;
                        i++;

                        if (2 <= i)
                        {
                            break;
                        }
                    }

                    // MAC Address文字列が取出せないものは無視
                    if (true == string.IsNullOrEmpty(macInfoWordArray2[0]))
                    {
                        continue;
                    }

                    // ポート番号解析用の文字列の要素数が足りなければ無視
                    if (1 >= macInfoWordArray2.Length)
                    {
                        continue;
                    }

                    // ポート番号範囲チェック
                    int portNo = 0;
                    // When the second word is not an integer, the line is kept only if that word
                    // contains CPU, ignoring case; TryParse leaves portNo at 0 then, so such an
                    // entry is stored with port "0". A line with one word leaves the second slot
                    // null, which fails TryParse and is then skipped.
                    if (false == Int32.TryParse(macInfoWordArray2[1], out portNo))
                    {
                        if (true == string.IsNullOrEmpty(macInfoWordArray2[1]))
                        {
                            continue;
                        }
                        if (0 > macInfoWordArray2[1].IndexOf("CPU", StringComparison.CurrentCultureIgnoreCase))
                        {
                            continue;
                        }
                    }

                    // Parsed ports outside 0 to 9999 are dropped. The port is stored as
                    // portNo.ToString(), so "07" becomes "7" and "+5" becomes "5".
                    if ((0 <= portNo) && (portNo <= 9999))
                    {
                        macList.Add(new MacAddressInformation(portNo.ToString(), macInfoWordArray2[0]));
                    }
                }

                // Success is reported even when no line produced an entry, in which case macList
                // is empty.
                return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (Exception e)
            {
                // Any exception is logged and turned into the 9000/5002 code instead of
                // propagating.
                WriteAppLog(e);
                return DeviceCtrl.MakeDllRetCode(9000, 5002);
            }
        }
    }

    /// <summary>
    /// This class and each controller class after it add nothing to MNOCtrlM24PWR, so they parse
    /// MAC address text exactly as it does.
    /// </summary>
    public class MNOCtrlM12PWR : MNOCtrlM24PWR
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MNOCtrlM12PWR()
            : base()
        {
        }
    }

    public class MNOCtrlM16PWR : MNOCtrlM24PWR
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MNOCtrlM16PWR()
            : base()
        {
        }
    }

    public class MNOCtrlM24HiPWR : MNOCtrlM24PWR
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MNOCtrlM24HiPWR()
            : base()
        {
        }
    }

    public class MNOCtrlM8ePWR : MNOCtrlM24PWR
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MNOCtrlM8ePWR()
            : base()
        {
        }
    }

    public class MNOCtrlM5ePWR : MNOCtrlM24PWR
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MNOCtrlM5ePWR()
            : base()
        {
        }
    }

    public class MNOCtrlM24eG : MNOCtrlM24PWR
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MNOCtrlM24eG()
            : base()
        {
        }
    }

    public class MNOCtrlM5eGPWR_PLUS : MNOCtrlM24PWR
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MNOCtrlM5eGPWR_PLUS()
            : base()
        {
        }
    }

    public class MNOCtrlM16eG : MNOCtrlM24PWR
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MNOCtrlM16eG()
            : base()
        {
        }
    }

    public class MNOCtrlM24DCPWR : MNOCtrlM24PWR
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MNOCtrlM24DCPWR()
            : base()
        {
        }
    }

    public class MNOCtrlM8esPWR : MNOCtrlM24PWR
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MNOCtrlM8esPWR()
            : base()
        {
        }
    }

    public class MNOCtrlM24GPWR_PLUS : MNOCtrlM24PWR
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MNOCtrlM24GPWR_PLUS()
            : base()
        {
        }
    }

    public class MNOCtrlM24sG : MNOCtrlM24PWR
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MNOCtrlM24sG()
            : base()
        {
        }
    }

    public class MNOCtrlM8eG : MNOCtrlM24PWR
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MNOCtrlM8eG()
            : base()
        {
        }
    }

    public class MNOCtrlM8eGPWR_PLUS : MNOCtrlM24PWR
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MNOCtrlM8eGPWR_PLUS()
            : base()
        {
        }
    }

    public class MNOCtrlM12eGPWR_PLUS : MNOCtrlM24PWR
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MNOCtrlM12eGPWR_PLUS()
            : base()
        {
        }
    }

    public class MNOCtrlM48eG : MNOCtrlM24PWR
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MNOCtrlM48eG()
            : base()
        {
        }
    }

    public class MNOCtrlM16eGPWR_PLUS : MNOCtrlM24PWR
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MNOCtrlM16eGPWR_PLUS()
            : base()
        {
        }
    }
}
