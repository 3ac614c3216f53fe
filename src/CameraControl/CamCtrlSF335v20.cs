/*
 * Adds the high-rate CGI settings on top of the parent's SETDATA preparation. The parent's
 * override runs first and fills the ref arrays of HTTP methods, CGI names and parameters.
 * Setdata1ParamToUploadHlc then works on the same arrays. A failing return code at either step is
 * thrown as AdminConsoleException, caught, logged and returned. A finally block logs the duration
 * and result to debug output.
 */
using System;
using System.Diagnostics;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// CamCtrlBase 外部インターフェースクラス
    /// i-Pro cam
    /// </summary>
    public class CamCtrlSF335v20 : CamCtrlSF335v18
    {
        /// <summary>
        /// 準備
        /// </summary>
        /// <param name="strSetData">SETDATAファイル全データ</param>
        /// <param name="iCGIhttpMethod">HTTPメソッド</param>
        /// <param name="strCGIName">CGI名</param>
        /// <param name="strCGIParm">CGIパラメータ</param>
        /// <returns>DLL戻り値</returns>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            int iRet = 0;

            /// 処理時間計測
            DateTime timeStamp = DateTime.Now;
            // Always true and compared with IsSuccess(iRet), so OK means success and NG means
            // failure.
            bool isSuccess = true;
            string strIsSuccess;
            try
            {

                //-----------------------------
                //  共通部分
                //-----------------------------
                iRet = base.Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
                // Throwing turns the parent's failure code into the return value through the first
                // catch, after it is written to the application log.
                if (DeviceCtrl.IsSuccess(iRet) == false)
                {
                    throw new AdminConsoleException(iRet);
                }


                //-----------------------------
                //  高レート用
                //-----------------------------
                iRet = Setdata1ParamToUploadHlc(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
                // Same check for the high-rate step. Its failure code replaces any earlier success
                // code.
                if (DeviceCtrl.IsSuccess(iRet) == false)
                {
                    throw new AdminConsoleException(iRet);
                }



            }
            catch (AdminConsoleException apEx1)
            {
                this.WriteAppLog(apEx1);
                iRet = apEx1.ErrorCode;
            }
            catch (Exception sysEx1)
            {
                this.WriteAppLog(sysEx1);
                // Exceptions that are not AdminConsoleException are mapped to this fixed code
                // after logging.
                iRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }
            finally
            {
                if (isSuccess == DeviceCtrl.IsSuccess(iRet))
                {
                    strIsSuccess = "OK";
                }
                else
                {
                    strIsSuccess = "NG";
                }
                TimeSpan ts = DateTime.Now - timeStamp;

                // Debug.WriteLine has effect only in builds with DEBUG defined, so release builds
                // print no timing.
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}"
                    , ts.TotalSeconds, strIsSuccess));
            }

            return iRet;
        }

    }
}
