/*
 * Helpers in this part of the camera-control class turn a settings text block into camera CGI
 * requests. Each per-model Setdata1ParamToUpload method copies the caller's three parallel arrays
 * (HTTP method code, CGI path, parameter string) into lists. It then searches the text for known
 * keys, turns each value it finds into a "name=value" pair, and appends one group of requests per
 * feature that had a match. The arrays are replaced only at the end, so a failure leaves them as
 * they were. The file also declares the upload-group bit values, a port open/close code and the
 * CGI kind numbers, and it sorts a system-log CGI response into result categories.
 */
using System;
using System.Collections.Generic;

using Lorvolin.Bus.AdminConsole.CameraControl;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

using System.Web;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
  /// <summary>
  /// モジュール共用機構
  /// </summary>
  public partial class CamCtrl : SACamControl
  {
    /// <summary>
    /// Bit values for choosing upload groups. ImageCaptureMode and Alarm share 16, and AlarmVmd
    /// equals Alarm, so a mask test cannot tell these three apart.
    /// </summary>
    public enum UploadGroupType : long
    {
      #region IPアプリ
      /// <summary>
      /// -1 sets every bit of the long, so a bitwise AND of All with any member keeps that member's
      /// bits.
      /// </summary>
      All           = -1,
      Dummy         = 0,
      SdMemory      = 2,
      /// <summary>
      /// Same value as Alarm below, so a mask that contains Alarm also tests true for
      /// ImageCaptureMode.
      /// </summary>
      ImageCaptureMode = 16,
      LineSpeed     = 1,
      Alarm         = 16,
      AlarmVmd      = Alarm,
      Audio         = 0x100000,

      Mpeg          = 0x10000,

      Jpeg          = 0x1000,

      ImageCommon   = 0x100,
      Title         = 4,
      /// <summary>
      /// 1 | 2 | 16 | 4 = 23, so Basic also carries the bit shared by Alarm and ImageCaptureMode.
      /// </summary>
      Basic         = LineSpeed | SdMemory | Alarm | Title,

      DateTime      = 0x1000000

      #endregion IPアプリ
      #region Lib
      ,User          = 0x10000000

      #endregion Lib
    }

    /// <summary>
    /// Port state code, where 1 is open and 0 is closed.
    /// </summary>
    protected enum PortControl
    {
      Open  = 1,
      Close = 0,
    }

    #region CGI列挙(ネットカメラ)
    /// <summary>
    /// CGI列挙
    /// </summary>
    /// <remarks>各ネカメのCGI定義を共有する際は0～の番号を使用して構いません。</remarks>
    /// <example>例)共通定義[LineSpeed] = 0</example>
    public enum eCGIKinds
    {
      /// <summary>回線速度</summary>
      CamCgiLineSpeed = 0,
      /// <summary>EVENT アラーム検出設定</summary>
      CamCgiAlm = 1,
      /// <summary>EVENT アラーム通知</summary>
      CamCgiAlmNotice = 2,
      /// <summary>EVENT タイトル</summary>
      CamCgiTitle = 3,
      /// <summary>画像情報</summary>
      CamCgiImgCommon = 4,
      /// <summary>Jpev</summary>
      CamCgiJpeg = 5,
      /// <summary>Mpeg4 RTP</summary>
      CamCgiMpegRtsp = 6,
      /// <summary>Mpeg4 画像符号化方式</summary>
      CamCgiMpegVideoEncodingFormat = 7,
      /// <summary>Mpeg4 画像配信</summary>
      CamCgiMpeg = 8,
      /// <summary>Mpeg2 画像配信</summary>
      CamCgiMpeg2 = 9,
      /// <summary>音声配信設定</summary>
      CamCgiAudio = 10,
      /// <summary>動き検知検出エリア設定</summary>
      CamCgiVmdAlarm = 11,
      /// <summary>動き検知検出エリア設定</summary>
      CamCgiVmdArea = 12,
      /// <summary>動体検知差分情報 QVGA:VGA CGI切り分け権限程度用</summary>
      CamCgiVmdAddInfo = 13,
      /// <summary>SDカード</summary>
      CamCgiSD = 14,
      /// <summary>NTPクライアント</summary>
      CamCgiNTP = 15,
      /// <summary>日付</summary>
      CamCgiDate = 16,
      /// <summary>アカウント</summary>
      CamCgiUser = 17,
      /// <summary>接続時間契約</summary>
      CamCgiIpEasyValidTime = 18,
      /// <summary>画像保存条件</summary>
      CamCgiImageCaptureMode = 19,
      /// <summary>FTPポート制御</summary>
      CamCgiOpenClosePortFtp = 20,
      /// <summary>TELNETポート制御</summary>
      CamCgiOpenClosePortTelnet = 21,
      /// <summary>ネットワーク</summary>
      CamCgiNetwork = 22,
      /// <summary>ネットワーク (CamCgiNetwork)</summary>
      CGIKindsNetwork = CamCgiNetwork,
      /// <summary>Mpeg4 詳細</summary>
      CamCgiMPEGDetail = 23,
      /// <summary>Mpeg4 2</summary>
      CamCgiMPEGRmv = 24,
      /// <summary>Jpeg アラーム</summary>
      CamCgiJpegAlarm = 25,
      /// <summary>SDメモリ (CamCgiSD)</summary>
      CamCgiSdMemory = CamCgiSD,
      /// <summary>IP簡単設定 (CamCgiIpEasyValidTime)</summary>
      CamCgiBasicIpEasy = CamCgiIpEasyValidTime,
      /// <summary>Jpeg 画像モード</summary>
      CamCgiJpegImageMode = 28,
      /// <summary>FTPサーバ</summary>
      CamCgiServer = 29,
      /// <summary>エンコーダ共通</summary>
      CamCgiEncoderCommon = 30,
      /// <summary>TELNETログイン</summary>
      CamCgiTelnetLogin = 31,
      /// <summary>カメラタイトル (CamCgiTitle)</summary>
      CamCgiCamTitle = CamCgiTitle,
      /// <summary>タイムゾーン</summary>
      CamCgiTimezone = 32,
      /// <summary>画質</summary>
      CamCgiImage = 33,
    }
    #endregion CGI列挙(ネットカメラ)
    #region [黒子]マウント関数

    /// <summary>
    /// 付加情報設定1パラメータ設定（SW-396用）
    /// </summary>
    /// <param name="strSetData"></param>
    /// <param name="iCGIhttpMethod"></param>
    /// <param name="strCGIName"></param>
    /// <param name="strCGIParm"></param>
    /// <returns></returns>
    protected int Setdata1ParamToUploadSW396v18(string           strSetData
                                          , ref int[]    iCGIhttpMethod
                                          , ref string[] strCGIName
                                          , ref string[] strCGIParm)
    {
      // Set to a success code at the end of the try block or to an error code in a catch, and read
      // by the finally block and the return.
      int nRet = 0;
      // Start time for the elapsed seconds that the finally block writes to debug output.
      DateTime startTime = DateTime.Now;
      try
      {
        int nStart = 0;
        int nLength = 0;
        int nParamCnt = 0;
        // Counts groups of added requests, not single requests. The FOG group adds three entries
        // but raises this by one. It only acts as a flag for replacing the arrays.
        int nAddCnt = 0;

        string strSetParm = null;

        #region 付加情報の変更

        // Collects "name=value" pairs for one group and is cleared once that group has been turned
        // into requests, so the next group starts empty.
        List<string> listSetParm = new List<string>();

        // These three lists stay index-aligned: entry i of each list describes the same request.
        List<int>    httpList    = new List<int>();
        List<string> nameList    = new List<string>();
        List<string> parmList    = new List<string>();

        // strCGIName and strCGIParm are indexed by the length of iCGIhttpMethod, so they must be
        // at least as long. A shorter array throws, and the method ends with the 5006/5002 code.
        // A null iCGIhttpMethod copies nothing.
        for (int nCnt = 0; (null != iCGIhttpMethod) && (nCnt < iCGIhttpMethod.Length); nCnt++)
        {
          httpList    .Add(iCGIhttpMethod[nCnt]);
          nameList    .Add(strCGIName[nCnt]);
          parmList    .Add(strCGIParm[nCnt]);
        }

        #region 被写体距離

        // Each focus-distance key is looked up on its own. A key that is not in the text adds
        // nothing.
        for (int nCnt = 0; nCnt < SET_FOCUSDISTANCE_TBL.Length; nCnt++)
        {
          nStart = 0;
          nLength = 0;
          nParamCnt = 0;

          // Only the first occurrence counts, and it may sit inside another item's text because no
          // line-start check is made here.
          nStart = strSetData.IndexOf(SET_FOCUSDISTANCE_TBL[nCnt], 0);
          if (nStart >= 0)
          {
            // The value starts two characters past the end of the key and stops two characters
            // before the next newline. With an 8-character key at 10, the value starts at 20. A
            // newline at 31 gives 31 - 2 - 20 = 9 characters. If no newline follows, the value
            // runs up to the closing quote instead.
            nParamCnt = nStart + SET_FOCUSDISTANCE_TBL[nCnt].Length + 2;
            nLength = strSetData.IndexOf("\n", nParamCnt) - 2 - nParamCnt;
            if (nLength < 0)
            {
              nLength = strSetData.IndexOf("\"", nParamCnt) - nParamCnt;
            }
            // If neither a newline nor a quote follows, IndexOf gives -1 and the length goes
            // negative. Substring then throws, and the method returns an error code.
            strSetParm = strSetData.Substring(nParamCnt, nLength);

            #region sw-338 用　ここから

            // The parameter name comes from SET_PARAM_FOCUSDISTANCE_TBL at the same index, so that
            // table must be at least as long as SET_FOCUSDISTANCE_TBL.
            listSetParm.Add(string.Format("{0}={1}", SET_PARAM_FOCUSDISTANCE_TBL[nCnt], strSetParm));

            #endregion sw-338 用　ここまで

          }
        }

        #region sw-338 用　ここから
        // All focus-distance pairs go into a single set_camfunc request, with method code 1 and
        // the combined parameters from CombainCGIParms.
        if (listSetParm.Count > 0)
        {
          nAddCnt++;
          httpList    .Add(1);
          nameList    .Add(string.Format("/cgi-bin/set_camfunc"));
          parmList    .Add(CombainCGIParms(listSetParm));
          listSetParm.Clear();
        }

        #endregion sw-338 用　ここまで

        #endregion 被写体距離

        #region sw-338 用　ここから - FOG補正、ファームバージョン2-00-037以前のみ使用
        
        // FOG keys are gathered into one list, and that list is sent only if at least one key was
        // found.
        for (int nCnt = 0; nCnt < SET_FOG_TBL.Length; nCnt++)
        {
          nStart = 0;
          nLength = 0;
          nParamCnt = 0;

#region With SWB316L : strSetData中で"FOG,"が"〜FOG,〜"のようにそれ以外の文字列項目に含まれることがあるので、"\nFOG,\n"を探す処理をいれる。

          // "FOG," can also appear inside other text items, so only a match at the start of a line
          // is accepted for this key.
          if (SET_FOG_TBL[nCnt] == "FOG,")
          {
            while (true)
            {
              // Stops the search once the start offset has passed the end of the text.
              if (nStart > strSetData.Length)
              {
                break;
              }

              // Searching from nStart means a rejected match is not found again.
              nStart = strSetData.IndexOf(SET_FOG_TBL[nCnt], nStart);
              if (nStart < 0)
              {
                break;
              }

              // The character before the match must be a newline. A match at offset 0 counts as a
              // line start.
              string strLeftString = (nStart == 0) ? "\n" : strSetData.Substring(nStart - "\n".Length, "\n".Length);
              if (strLeftString != "\n")
              {
                // Moves past the rejected match, for example from 12 to 16 for the 4-character
                // key, and searches again.
                nStart = nStart + SET_FOG_TBL[nCnt].Length;
                continue;
              }

              // This key's value starts one character past the key, not two. For example, "FOG,"
              // at 10 gives 15. A newline at 22 then gives 22 - 2 - 15 = 5 characters.
              nParamCnt = nStart + SET_FOG_TBL[nCnt].Length + 1;
              nLength = strSetData.IndexOf("\n", nParamCnt) - 2 - nParamCnt;
              if (nLength < 0)
              {
                nLength = strSetData.IndexOf("\"", nParamCnt) - nParamCnt;
              }
              strSetParm = strSetData.Substring(nParamCnt, nLength);

              listSetParm.Add(string.Format("{0}={1}", SET_FOG_PARAM_TBL[nCnt], strSetParm));
              // Only the first line-start match is used. Later occurrences are ignored.
              break;
            }
            
            // Skips the plain search below, which would take the first match whether or not it
            // starts a line.
            continue;
          }

#endregion


          // Every other FOG key takes the first match anywhere, with its value starting two
          // characters past the key.
          nStart = strSetData.IndexOf(SET_FOG_TBL[nCnt], 0);
          //V1ではFOG補正はFOGが含まれていないので存在チェックもする
          if (nStart >= 0)
          {
            nParamCnt = nStart + SET_FOG_TBL[nCnt].Length + 2;
            nLength = strSetData.IndexOf("\n", nParamCnt) - 2 - nParamCnt;

            //最後の項目の場合は改行がbody内に存在しないため、nLengthが負になるのでクォートまでにする
            if (nLength < 0)
            {
              nLength = strSetData.IndexOf("\"", nParamCnt) - nParamCnt;
            }

            strSetParm = strSetData.Substring(nParamCnt, nLength);

            listSetParm.Add(string.Format("{0}={1}", SET_FOG_PARAM_TBL[nCnt], strSetParm));
          }
        }

        // When any FOG value was found, three requests are appended in this order: one
        // get_camdetail request, then the same image_adjust request twice.
        if (listSetParm.Count > 0)
        {
          nAddCnt++;
          httpList    .Add(1);
          // The detail request comes before the adjustments and has a fixed parameter.
          nameList    .Add(string.Format("/cgi-bin/get_camdetail"));
          parmList    .Add(string.Format("picture=detail"));

          // The first image_adjust request, with the combined FOG pairs.
          httpList    .Add(1);
          nameList    .Add(string.Format("/cgi-bin/image_adjust"));
          parmList    .Add(CombainCGIParms(listSetParm));

          // A second image_adjust request with identical parameters, built from the same list
          // before it is cleared.
          httpList    .Add(1);
          nameList    .Add(string.Format("/cgi-bin/image_adjust"));
          parmList    .Add(CombainCGIParms(listSetParm));

          listSetParm.Clear();
        }

        #endregion sw-338 用　ここまで

        #endregion 付加情報の変更

        // The ref arrays get new arrays only when something was added. The new arrays hold the
        // caller's entries first, then the added ones. If no key was found, the caller keeps its
        // own array objects. After an exception this line is never reached, so the arrays stay
        // unchanged.
        if  (nAddCnt > 0)
        {
          iCGIhttpMethod  = httpList.ToArray();
          strCGIName      = nameList.ToArray();
          strCGIParm      = parmList.ToArray();
        }

        // Success code from DeviceCtrl, returned even when no key was found.
        nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);

      }
      catch (AdminConsoleException acEx)
      {
        // An AdminConsoleException carries its own error code, which is returned as it is.
        WriteAppLog(acEx);
        // The exception's own code replaces nRet.
        nRet = acEx.ErrorCode;
      }
      catch (Exception ex)
      {
        WriteAppLog(ex);
        // Any other exception is logged and mapped to the fixed code pair 5006/5002. This includes
        // a null strSetData or a value with no closing newline or quote.
        nRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
      }
      finally
      {
        #region 処理時間表示
        string DebugMessageResult;
        // Runs on success and on failure alike, and only writes elapsed seconds and OK/NG to debug
        // output.
        if (DeviceCtrl.IsSuccess(nRet))
        {
          DebugMessageResult = "OK";
        }
        else
        {
          DebugMessageResult = "NG";
        }
        // The elapsed time is measured from startTime, so it covers parsing and error handling.
        System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", (DateTime.Now - startTime).TotalSeconds, DebugMessageResult));
        #endregion 処理時間表示
      }

      // The ref arrays hold their final contents at this point. Callers should check this code
      // before sending them.
      return nRet;

    }

    
    /// <summary>
    /// 付加情報設定1パラメータ設定（SP-305用)
    /// </summary>
    /// <param name="strSetData"></param>
    /// <param name="iCGIhttpMethod"></param>
    /// <param name="strCGIName"></param>
    /// <param name="strCGIParm"></param>
    /// <returns></returns>
    protected int Setdata1ParamToUploadSP305v18(string           strSetData
                                          , ref int[]    iCGIhttpMethod
                                          , ref string[] strCGIName
                                          , ref string[] strCGIParm)
    {
      int nRet = 0;
      DateTime startTime = DateTime.Now;
      try
      {
        int nStart = 0;
        int nLength = 0;
        int nParamCnt = 0;
        int nAddCnt = 0;

        string strSetParm = null;

        #region 付加情報の変更

        List<string> listSetParm = new List<string>();

        List<int>    httpList    = new List<int>();
        List<string> nameList    = new List<string>();
        List<string> parmList    = new List<string>();

        // Same copy of the caller's arrays as the SW-396 variant, with the same length requirement
        // on the two string arrays.
        for (int nCnt = 0; (null != iCGIhttpMethod) && (nCnt < iCGIhttpMethod.Length); nCnt++)
        {
          httpList    .Add(iCGIhttpMethod[nCnt]);
          nameList    .Add(strCGIName[nCnt]);
          parmList    .Add(strCGIParm[nCnt]);
        }

        #region FOG補正、ファームバージョン2-00-037以前のみ使用
        
        // This variant has no focus-distance step, so the FOG group is the only group it can add.
        for (int nCnt = 0; nCnt < SET_FOG_TBL.Length; nCnt++)
        {
          nStart = 0;
          nLength = 0;
          nParamCnt = 0;

#region With SWB316L : strSetData中で"FOG,"が"〜FOG,〜"のようにそれ以外の文字列項目に含まれることがあるので、"\nFOG,\n"を探す処理をいれる。

          // "FOG," must start a line to count, and a match with other text before it is skipped.
          if (SET_FOG_TBL[nCnt] == "FOG,")
          {
            while (true)
            {
              if (nStart > strSetData.Length)
              {
                break;
              }

              nStart = strSetData.IndexOf(SET_FOG_TBL[nCnt], nStart);
              if (nStart < 0)
              {
                break;
              }

              string strLeftString = (nStart == 0) ? "\n" : strSetData.Substring(nStart - "\n".Length, "\n".Length);
              if (strLeftString != "\n")
              {
                nStart = nStart + SET_FOG_TBL[nCnt].Length;
                continue;
              }

              // One past the key. For example, a match at 0 gives a value starting at 5.
              nParamCnt = nStart + SET_FOG_TBL[nCnt].Length + 1;
              nLength = strSetData.IndexOf("\n", nParamCnt) - 2 - nParamCnt;
              if (nLength < 0)
              {
                nLength = strSetData.IndexOf("\"", nParamCnt) - nParamCnt;
              }
              strSetParm = strSetData.Substring(nParamCnt, nLength);

              listSetParm.Add(string.Format("{0}={1}", SET_FOG_PARAM_TBL[nCnt], strSetParm));
              break;
            }

            // The plain search below is not used for the "FOG," key.
            continue;
          }

#endregion


          nStart = strSetData.IndexOf(SET_FOG_TBL[nCnt], 0);
          //V1ではFOG補正はFOGが含まれていないので存在チェックもする
          if (nStart >= 0)
          {
            nParamCnt = nStart + SET_FOG_TBL[nCnt].Length + 2;
            nLength = strSetData.IndexOf("\n", nParamCnt) - 2 - nParamCnt;

            //最後の項目の場合は改行がbody内に存在しないため、nLengthが負になるのでクォートまでにする
            if (nLength < 0)
            {
              nLength = strSetData.IndexOf("\"", nParamCnt) - nParamCnt;
            }

            strSetParm = strSetData.Substring(nParamCnt, nLength);

            listSetParm.Add(string.Format("{0}={1}", SET_FOG_PARAM_TBL[nCnt], strSetParm));
          }
        }

        // Adds get_camdetail followed by two identical image_adjust requests, all with method code
        // 1.
        if (listSetParm.Count > 0)
        {
          nAddCnt++;
          httpList    .Add(1);
          nameList    .Add(string.Format("/cgi-bin/get_camdetail"));
          parmList    .Add(string.Format("picture=detail"));

          httpList    .Add(1);
          nameList    .Add(string.Format("/cgi-bin/image_adjust"));
          parmList    .Add(CombainCGIParms(listSetParm));

          httpList    .Add(1);
          nameList    .Add(string.Format("/cgi-bin/image_adjust"));
          parmList    .Add(CombainCGIParms(listSetParm));

          listSetParm.Clear();
        }

        #endregion sw-338 用　ここまで

        #endregion 付加情報の変更

        // If no FOG key matched, nAddCnt stays 0 and the caller's arrays are left as they are.
        if  (nAddCnt > 0)
        {
          iCGIhttpMethod  = httpList.ToArray();
          strCGIName      = nameList.ToArray();
          strCGIParm      = parmList.ToArray();
        }

        nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);

      }
      catch (AdminConsoleException acEx)
      {
        // Logs and returns the code carried by the exception.
        WriteAppLog(acEx);
        nRet = acEx.ErrorCode;
      }
      catch (Exception ex)
      {
        WriteAppLog(ex);
        // Parsing failures, such as a value with neither a newline nor a quote after it, end here.
        nRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
      }
      finally
      {
        #region 処理時間表示
        string DebugMessageResult;
        if (DeviceCtrl.IsSuccess(nRet))
        {
          DebugMessageResult = "OK";
        }
        else
        {
          DebugMessageResult = "NG";
        }
        // The debug line has the same text as in the other variants, so only the timing tells the
        // calls apart.
        System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", (DateTime.Now - startTime).TotalSeconds, DebugMessageResult));
        #endregion 処理時間表示
      }

      return nRet;

    }
    /// <summary>
    /// 付加情報設定1パラメータ設定（SC-384用）
    /// </summary>
    /// <param name="strSetData"></param>
    /// <param name="iCGIhttpMethod"></param>
    /// <param name="strCGIName"></param>
    /// <param name="strCGIParm"></param>
    /// <returns></returns>
    protected int Setdata1ParamToUploadSC384v18(string           strSetData
                                          , ref int[]    iCGIhttpMethod
                                          , ref string[] strCGIName
                                          , ref string[] strCGIParm)
    {
      int nRet = 0;
      DateTime startTime = DateTime.Now;
      try
      {
        int nStart = 0;
        int nLength = 0;
        int nParamCnt = 0;
        int nAddCnt = 0;

        string strSetParm = null;

        #region 付加情報の変更

        List<string> listSetParm = new List<string>();

        List<int>    httpList    = new List<int>();
        List<string> nameList    = new List<string>();
        List<string> parmList    = new List<string>();

        // Entries are copied first so that the added requests come after the caller's existing
        // ones.
        for (int nCnt = 0; (null != iCGIhttpMethod) && (nCnt < iCGIhttpMethod.Length); nCnt++)
        {
          httpList    .Add(iCGIhttpMethod[nCnt]);
          nameList    .Add(strCGIName[nCnt]);
          parmList    .Add(strCGIParm[nCnt]);
        }


        #region 被写体距離

        // This variant only handles focus distance and adds at most one request.
        for (int nCnt = 0; nCnt < SET_FOCUSDISTANCE_TBL.Length; nCnt++)
        {
          nStart = 0;
          nLength = 0;
          nParamCnt = 0;

          // First match only, with no line-start check.
          nStart = strSetData.IndexOf(SET_FOCUSDISTANCE_TBL[nCnt], 0);
          if (nStart >= 0)
          {
            // Value offsets are two past the key and two before the next newline. With no newline
            // after the key, the value runs up to the closing quote instead.
            nParamCnt = nStart + SET_FOCUSDISTANCE_TBL[nCnt].Length + 2;
            nLength = strSetData.IndexOf("\n", nParamCnt) - 2 - nParamCnt;
            if (nLength < 0)
            {
              nLength = strSetData.IndexOf("\"", nParamCnt) - nParamCnt;
            }
            strSetParm = strSetData.Substring(nParamCnt, nLength);

            #region sw-338 用　ここから

            listSetParm.Add(string.Format("{0}={1}", SET_PARAM_FOCUSDISTANCE_TBL[nCnt], strSetParm));

            #endregion sw-338 用　ここまで

          }
        }

        #region sw-338 用　ここから
        // A single set_camfunc request holding every focus-distance pair that was found.
        if (listSetParm.Count > 0)
        {
          nAddCnt++;
          httpList    .Add(1);
          nameList    .Add(string.Format("/cgi-bin/set_camfunc"));
          parmList    .Add(CombainCGIParms(listSetParm));
          listSetParm.Clear();
        }

        #endregion sw-338 用　ここまで

        #endregion 被写体距離

        #endregion 付加情報の変更

        // With no focus-distance key in the text, the caller's arrays are left as they are.
        if  (nAddCnt > 0)
        {
          iCGIhttpMethod  = httpList.ToArray();
          strCGIName      = nameList.ToArray();
          strCGIParm      = parmList.ToArray();
        }

        nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);

      }
      catch (AdminConsoleException acEx)
      {
        WriteAppLog(acEx);
        nRet = acEx.ErrorCode;
      }
      catch (Exception ex)
      {
        WriteAppLog(ex);
        // Any unexpected exception gives the 5006/5002 code, and the arrays stay unchanged.
        nRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
      }
      finally
      {
        #region 処理時間表示
        string DebugMessageResult;
        if (DeviceCtrl.IsSuccess(nRet))
        {
          DebugMessageResult = "OK";
        }
        else
        {
          DebugMessageResult = "NG";
        }
        System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", (DateTime.Now - startTime).TotalSeconds, DebugMessageResult));
        #endregion 処理時間表示
      }

      return nRet;

    }
    /// <summary>
    /// 付加情報設定1パラメータ設定（SW-316L用）
    /// </summary>
    /// <param name="strSetData"></param>
    /// <param name="iCGIhttpMethod"></param>
    /// <param name="strCGIName"></param>
    /// <param name="strCGIParm"></param>
    /// <returns></returns>
    protected int Setdata1ParamToUploadSW316Lv18(string           strSetData
                                          , ref int[]    iCGIhttpMethod
                                          , ref string[] strCGIName
                                          , ref string[] strCGIParm)
    {
      int nRet = 0;
      DateTime startTime = DateTime.Now;
      try
      {
        int nStart = 0;
        int nLength = 0;
        int nParamCnt = 0;
        int nAddCnt = 0;

        string strSetParm = null;

        #region 付加情報の変更

        List<string> listSetParm = new List<string>();

        List<int>    httpList    = new List<int>();
        List<string> nameList    = new List<string>();
        List<string> parmList    = new List<string>();

        for (int nCnt = 0; (null != iCGIhttpMethod) && (nCnt < iCGIhttpMethod.Length); nCnt++)
        {
          httpList    .Add(iCGIhttpMethod[nCnt]);
          nameList    .Add(strCGIName[nCnt]);
          parmList    .Add(strCGIParm[nCnt]);
        }

        #region FOG補正、ファームバージョン2-00-037以前のみ使用
        
        // Uses the separate SET_FOG_316L_TBL key table and SET_FOG_PARAM_316L_TBL name table,
        // paired by index.
        for (int nCnt = 0; nCnt < SET_FOG_316L_TBL.Length; nCnt++)
        {
          nStart = 0;
          nLength = 0;
          nParamCnt = 0;

#region With SWB316L : strSetData中で"FOG,"が"〜FOG,〜"のようにそれ以外の文字列項目に含まれることがあるので、"\nFOG,\n"を探す処理をいれる。

          // The line-start rule applies only to the entry whose text is exactly "FOG,".
          if (SET_FOG_316L_TBL[nCnt] == "FOG,")
          {
            while (true)
            {
              if (nStart > strSetData.Length)
              {
                break;
              }

              nStart = strSetData.IndexOf(SET_FOG_316L_TBL[nCnt], nStart);
              if (nStart < 0)
              {
                break;
              }
              
              // The check looks one character back, and a match at offset 0 counts as a line
              // start.
              string strLeftString = (nStart == 0) ? "\n" : strSetData.Substring(nStart - "\n".Length, "\n".Length);
              if (strLeftString != "\n")
              {
                nStart = nStart + SET_FOG_316L_TBL[nCnt].Length;
                continue;
              }

              // Value offset for this key is key end plus one. Other keys use key end plus two.
              nParamCnt = nStart + SET_FOG_316L_TBL[nCnt].Length + 1;
              nLength = strSetData.IndexOf("\n", nParamCnt) - 2 - nParamCnt;
              if (nLength < 0)
              {
                nLength = strSetData.IndexOf("\"", nParamCnt) - nParamCnt;
              }
              strSetParm = strSetData.Substring(nParamCnt, nLength);

              // The parameter name is taken from SET_FOG_PARAM_316L_TBL at the same index as the
              // key.
              listSetParm.Add(string.Format("{0}={1}", SET_FOG_PARAM_316L_TBL[nCnt], strSetParm));
              break;
            }

            continue;
          }

#endregion

          nStart = strSetData.IndexOf(SET_FOG_316L_TBL[nCnt], 0);
          //V1ではFOG補正はFOGが含まれていないので存在チェックもする
          if (nStart >= 0)
          {
            nParamCnt = nStart + SET_FOG_316L_TBL[nCnt].Length + 2;
            nLength = strSetData.IndexOf("\n", nParamCnt) - 2 - nParamCnt;

            //最後の項目の場合は改行がbody内に存在しないため、nLengthが負になるのでクォートまでにする
            if (nLength < 0)
            {
              nLength = strSetData.IndexOf("\"", nParamCnt) - nParamCnt;
            }

            strSetParm = strSetData.Substring(nParamCnt, nLength);

            listSetParm.Add(string.Format("{0}={1}", SET_FOG_PARAM_316L_TBL[nCnt], strSetParm));
          }
        }

        // The request order is the same as in the other FOG variants: detail request first, then
        // two image_adjust requests.
        if (listSetParm.Count > 0)
        {
          nAddCnt++;
          httpList    .Add(1);
          nameList    .Add(string.Format("/cgi-bin/get_camdetail"));
          parmList    .Add(string.Format("picture=detail"));

          httpList    .Add(1);
          nameList    .Add(string.Format("/cgi-bin/image_adjust"));
          parmList    .Add(CombainCGIParms(listSetParm));

          httpList    .Add(1);
          nameList    .Add(string.Format("/cgi-bin/image_adjust"));
          parmList    .Add(CombainCGIParms(listSetParm));

          listSetParm.Clear();
        }

        #endregion sw-338 用　ここまで

        #endregion 付加情報の変更

        // Arrays are replaced only when a FOG value was found.
        if  (nAddCnt > 0)
        {
          iCGIhttpMethod  = httpList.ToArray();
          strCGIName      = nameList.ToArray();
          strCGIParm      = parmList.ToArray();
        }

        nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);

      }
      catch (AdminConsoleException acEx)
      {
        WriteAppLog(acEx);
        nRet = acEx.ErrorCode;
      }
      catch (Exception ex)
      {
        WriteAppLog(ex);
        // Unexpected failures are logged and mapped to 5006/5002.
        nRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
      }
      finally
      {
        #region 処理時間表示
        string DebugMessageResult;
        if (DeviceCtrl.IsSuccess(nRet))
        {
          DebugMessageResult = "OK";
        }
        else
        {
          DebugMessageResult = "NG";
        }
        System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", (DateTime.Now - startTime).TotalSeconds, DebugMessageResult));
        #endregion 処理時間表示
      }

      return nRet;

    }
    /// <summary>
    /// 付加情報設定1パラメータ設定（HLCパラメータ用）
    /// </summary>
    /// <param name="strSetData"></param>
    /// <param name="iCGIhttpMethod"></param>
    /// <param name="strCGIName"></param>
    /// <param name="strCGIParm"></param>
    /// <returns></returns>
    protected int Setdata1ParamToUploadHlc(string           strSetData
                                          , ref int[]    iCGIhttpMethod
                                          , ref string[] strCGIName
                                          , ref string[] strCGIParm)
    {
      int nRet = 0;
      DateTime startTime = DateTime.Now;
      try
      {
        int nStart = 0;
        int nLength = 0;
        int nParamCnt = 0;
        int nAddCnt = 0;

        string strSetParm = null;

        #region 付加情報の変更

        List<string> listSetParm = new List<string>();

        List<int>    httpList    = new List<int>();
        List<string> nameList    = new List<string>();
        List<string> parmList    = new List<string>();

        for (int nCnt = 0; (null != iCGIhttpMethod) && (nCnt < iCGIhttpMethod.Length); nCnt++)
        {
          httpList    .Add(iCGIhttpMethod[nCnt]);
          nameList    .Add(strCGIName[nCnt]);
          parmList    .Add(strCGIParm[nCnt]);
        }

        #region 高輝度モード
        
        // High-brightness keys, paired by index with SET_HLC_PARAM_TBL.
        for (int nCnt = 0; nCnt < SET_HLC_TBL.Length; nCnt++)
        {
          nStart = 0;
          nLength = 0;
          nParamCnt = 0;

#region With SWB316L : strSetData中で"HLC,"が"〜HLC,〜"のようにそれ以外の文字列項目に含まれることがあるので、"\nHLC,\n"を探す処理をいれる。

          // "HLC," can occur inside other items, so it is accepted only at the start of a line.
          if (SET_HLC_TBL[nCnt] == "HLC,")
          {
            while (true)
            {
              if (nStart > strSetData.Length)
              {
                break;
              }

              nStart = strSetData.IndexOf(SET_HLC_TBL[nCnt], nStart);
              if (nStart < 0)
              {
                break;
              }

              // A match whose preceding character is not a newline is skipped, and the search goes
              // on past it.
              string strLeftString = (nStart == 0) ? "\n" : strSetData.Substring(nStart - "\n".Length, "\n".Length);
              if (strLeftString != "\n")
              {
                nStart = nStart + SET_HLC_TBL[nCnt].Length;
                continue;
              }

              // One past the key. For example, "HLC," at 30 gives a value starting at 35, and a
              // newline at 40 gives 40 - 2 - 35 = 3 characters.
              nParamCnt = nStart + SET_HLC_TBL[nCnt].Length + 1;
              nLength = strSetData.IndexOf("\n", nParamCnt) - 2 - nParamCnt;
              if (nLength < 0)
              {
                nLength = strSetData.IndexOf("\"", nParamCnt) - nParamCnt;
              }
              strSetParm = strSetData.Substring(nParamCnt, nLength);

              listSetParm.Add(string.Format("{0}={1}", SET_HLC_PARAM_TBL[nCnt], strSetParm));
              break;
            }

            continue;
          }

#endregion


          // Every other HLC key may be missing from the text, in which case it adds nothing.
          nStart = strSetData.IndexOf(SET_HLC_TBL[nCnt], 0);
          //項目が含まれていないことがあるので存在チェックもする
          if (nStart >= 0)
          {
            nParamCnt = nStart + SET_HLC_TBL[nCnt].Length + 2;
            nLength = strSetData.IndexOf("\n", nParamCnt) - 2 - nParamCnt;

            //最後の項目の場合は改行がbody内に存在しないため、nLengthが負になるのでクォートまでにする
            if (nLength < 0)
            {
              nLength = strSetData.IndexOf("\"", nParamCnt) - nParamCnt;
            }

            strSetParm = strSetData.Substring(nParamCnt, nLength);

            listSetParm.Add(string.Format("{0}={1}", SET_HLC_PARAM_TBL[nCnt], strSetParm));
          }
        }

        // Found HLC values produce the same three-request sequence as FOG: get_camdetail and then
        // image_adjust twice.
        if (listSetParm.Count > 0)
        {
          nAddCnt++;
          httpList    .Add(1);
          nameList    .Add(string.Format("/cgi-bin/get_camdetail"));
          parmList    .Add(string.Format("picture=detail"));

          httpList    .Add(1);
          nameList    .Add(string.Format("/cgi-bin/image_adjust"));
          parmList    .Add(CombainCGIParms(listSetParm));

          httpList    .Add(1);
          nameList    .Add(string.Format("/cgi-bin/image_adjust"));
          parmList    .Add(CombainCGIParms(listSetParm));

          listSetParm.Clear();
        }

        #endregion 高輝度モード

        #endregion 付加情報の変更

        // The caller's arrays are replaced only when at least one HLC value was found.
        if  (nAddCnt > 0)
        {
          iCGIhttpMethod  = httpList.ToArray();
          strCGIName      = nameList.ToArray();
          strCGIParm      = parmList.ToArray();
        }

        nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);

      }
      catch (AdminConsoleException acEx)
      {
        WriteAppLog(acEx);
        nRet = acEx.ErrorCode;
      }
      catch (Exception ex)
      {
        WriteAppLog(ex);
        // Unexpected exceptions give 5006/5002, and the ref arrays keep their incoming contents.
        nRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
      }
      finally
      {
        #region 処理時間表示
        string DebugMessageResult;
        if (DeviceCtrl.IsSuccess(nRet))
        {
          DebugMessageResult = "OK";
        }
        else
        {
          DebugMessageResult = "NG";
        }
        System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", (DateTime.Now - startTime).TotalSeconds, DebugMessageResult));
        #endregion 処理時間表示
      }

      return nRet;

    }

    /// <summary>
    /// Sorts a system-log CGI response by HTTP status and by how many comma-separated fields the
    /// sSysLog value has.
    /// </summary>
    private LogInfoHttp.CGIResults CheckCGIResultSystemLog(ProtocolHttp http, WebResult webRes)
    {
      // A failed HTTP status is an error, and the body is not examined.
      if (true != http.IsSuccess(webRes.StatusCode))
      {
        return LogInfoHttp.CGIResults.Error;
      }
      // Takes the text that follows "var sSysLog = " in the response body.
      string strParam = SaCamStdafx2.get_Item_ss2(webRes.ResponseString, "var sSysLog = ");
      if (string.IsNullOrEmpty(strParam) == true)
      {
        return LogInfoHttp.CGIResults.EmptyContents;
      }
      // Split on a non-empty string gives at least one part. For example, "a,b,c" gives 3.
      int nParamCnt = strParam.Split(',').Length;
      // One field or fewer means no list was returned, so the content counts as empty.
      if (nParamCnt <= 1)
      {
        return LogInfoHttp.CGIResults.EmptyContents;
      }
      else if (nParamCnt >= 100)
      {
        // 100 or more fields, for example 99 commas, count as a complete log.
        return LogInfoHttp.CGIResults.NormalAll;
      }
      // Between 2 and 99 fields, for example 3, counts as a partial log.
      return LogInfoHttp.CGIResults.NormalPart;
    }
      #endregion [黒子]マウント関数
  }
}
