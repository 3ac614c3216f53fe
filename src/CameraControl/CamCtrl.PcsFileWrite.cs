/*
 * Writes a setup file named <name>.pcs into a given folder. The file holds a 28-byte fixed header,
 * then the verbatim bytes of an optional <name>.dat in the same folder, then the setting data,
 * then a capture-condition block built from EEPROM record arrays. CreatePCSFileVer2 takes one
 * record and writes a two-byte count, while CreatePCSFile_Multi and CreatePCSFile_MultiVer2 take
 * parallel ArrayLists of per-camera records and write their summed count as one or two bytes. Each
 * method first works out the .dat length and the header offsets and sizes, and only then opens the
 * file, and only when the folder exists. Each returns a DLL return code from
 * DeviceCtrl.MakeDllRetCode, logs exceptions through WriteAppLog and prints its elapsed time with
 * Debug.WriteLine.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// カメラ制御クラス
    /// </summary>
    public partial class CamCtrl : SACamControl
    {
        #region ネットワーク接続カメラ向けのコード
        /// <summary>
        /// Builds &lt;strWinSavePath&gt;\&lt;strWinSaveFileName&gt;.pcs from the setting data
        /// bsetData and one capture-condition record made of numData, addData, sizeData and
        /// bCamEvr. The ref arrays are only read: none is reassigned or changed, so callers get
        /// them back as they passed them. Returns the success code, (5007, 5002) on any exception,
        /// or 0 when the folder does not exist.
        /// </summary>
        protected int CreatePCSFileVer2(string strWinSavePath, string strWinSaveFileName, ref byte[] bsetData, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] bCamEvr)
        {
            int intRetCode = 0;
            // retStatus feeds only the log line in the finally block and has no effect on the
            // result.
            string retStatus = "NG";

            // bKeepConfig is always true and is used only as the constant in comparisons, so
            // File.Exists(...) == bKeepConfig just means the file exists and IsSuccess(...) ==
            // bKeepConfig just means success.
            bool bKeepConfig = true;

            // This is the start time for the elapsed-seconds figure logged in the finally block.
            System.DateTime ApiStTime = System.DateTime.Now;
            // UTF-8 only turns the two ASCII marker letters into two bytes. That keeps inCmd at
            // exactly 2 bytes, which the 28-byte header size depends on.
            Encoding enc = Encoding.UTF8;
            String pcs_fix_data = string.Empty;
            String strPCSFilePath = string.Empty;
            // The stream stays null unless the folder exists, and it is closed only on the path
            // that reaches the success code.
            FileStream fileStream = null;
            // This stays null when no .dat file exists, and the null is what skips the .dat copy
            // step later.
            byte[] dataDatChild = null;
            try
            {
                // 前段部の設定
                pcs_fix_data = "CS";                            //データ： 0x4353
                // us_data_size is written at offset 2 as 00 02. It matches the two count bytes
                // this method writes at the start of the condition block.
                UInt16 us_data_size = 2;                        //                             (2byte)：0x0002
                // Besides filling the 4-byte field at offset 4, this 28 is added to the .dat
                // length to give header02, the offset where the setting data begins.
                int pattern_header_size = 28;                   //固定                        (4byte)：0x0000001C

                // datChildHeaderSize becomes header02. It stays 0 when bsetData is null, even if
                // .dat bytes are present.
                int datChildHeaderSize = 0;
                int datChildDataSize;
                int headerSize;
                int conditionNum;
                int photoHeaderSize;
                int photoBodySize;
                string datMessageName;

                // The .dat file is optional. When present, its bytes are copied verbatim right
                // after the fixed header, and header01 records their count so the setting header
                // can be found.
                datMessageName = string.Format("{0}\\{1}.dat", strWinSavePath, strWinSaveFileName);
                // 既存の.datファイルが存在すれば
                if (File.Exists(datMessageName) == bKeepConfig)
                {
                    // datChildDataSize is set on both branches, so header01 is always defined. An
                    // empty .dat gives 0 just like a missing one, but dataDatChild is then an
                    // empty array and its copy loop writes nothing.
                    dataDatChild = File.ReadAllBytes(datMessageName);
                    datChildDataSize = dataDatChild.Length;
                }
                else
                {
                    datChildDataSize = 0;
                }


                // A null headerSetting means no setting block: header02 and header03 become 0 and
                // nothing is written between the .dat bytes and the condition block.
                byte[] headerSetting = bsetData;
                if (null == headerSetting)
                {
                    // Even with no setting data the .dat length still goes into header01 and the
                    // .dat bytes are still copied after the header. Only the setting offset and
                    // length read as 0.
                    headerSize = 0;
                    datChildHeaderSize = 0;
                }
                else
                {

                    // headerSize becomes header03. The setting offset that follows is the .dat
                    // length plus 28, so with no .dat file it is 28 and the setting data starts
                    // right after the fixed header.
                    headerSize = headerSetting.Length;

                    //----------------------Dat File--------------------
                    datChildHeaderSize = datChildDataSize + pattern_header_size;
                }

                //_/ _/ _/撮影条件ヘッダ
                byte[] cnum_data = numData;
                // A null numData leaves conditionNum at 0. Then nothing is written after the
                // setting data, and header04 and header05 are 0.
                if (null != cnum_data)
                {
                    // numData must hold at least one byte. An empty array throws here, and the
                    // generic catch turns that into (5007, 5002).
                    byte unsignNum = cnum_data[0];
                    // A byte's decimal string always parses, so conditionNum is simply numData[0],
                    // in the range 0 to 255, and the fallback to 0 is never taken.
                    if (!int.TryParse(unsignNum.ToString(), out conditionNum))
                    {
                        conditionNum = 0;
                    }
                    else
                    {
                        // cnum_data is the same array as numData, so this reads the same byte
                        // again and conditionNum ends up equal to numData[0].
                        unsignNum = numData[0];
                        conditionNum = int.Parse(unsignNum.ToString());
                    }

                    // cbCamEvr is bCamEvr. If it is null while the count is nonzero, header04 and
                    // header05 are written as 0, yet the condition block below is still written,
                    // because that block checks only conditionNum.
                    byte[] cbCamEvr = bCamEvr;
                    // When this branch runs, addData and sizeData must be non-null, because their
                    // lengths are read. With a 500-byte bCamEvr, 2-byte addData and 2-byte
                    // sizeData the body size is 500 + 2 - 1 + 2 = 503.
                    if (null != cbCamEvr && conditionNum != 0)
                    {
                        // This is the offset of the capture-condition data, which follows the
                        // setting header. With 100 .dat bytes and a 40-byte setting header it is
                        // 128 + 40 = 168. It is 0 whenever bsetData is null, because both parts
                        // are 0 then.
                        photoHeaderSize = headerSize + datChildHeaderSize;
                        //ヘッダ以降のデータサイズ
                        photoBodySize = cbCamEvr.Length + addData.Length - 1 + sizeData.Length;
                    }
                    else
                    {
                        // A missing image or a zero count leaves the two condition fields at 0.
                        photoHeaderSize = 0;
                        photoBodySize = 0;
                    }

                }
                else
                {
                    conditionNum = 0;
                    photoHeaderSize = 0;
                    photoBodySize = 0;
                }


                // If the folder does not exist, nothing is written and intRetCode stays 0 instead
                // of taking the success or failure code.
                if (Directory.Exists(strWinSavePath))
                {
                    // Open the file
                    strPCSFilePath = string.Format("{0}\\{1}.pcs", strWinSavePath, strWinSaveFileName);
                    // FileMode.Create replaces any earlier .pcs of the same name. The .dat file
                    // was already read into memory above and is left untouched.
                    fileStream = new FileStream(strPCSFilePath, FileMode.Create, FileAccess.Write);

                    // put Config
                    byte[] inCmd = enc.GetBytes(pcs_fix_data);
                    // us_data_size is a UInt16, so BitConverter gives exactly two bytes, and the
                    // reversal below turns them into 00 02.
                    byte[] inPatternHeader = BitConverter.GetBytes(us_data_size);
                    byte[] inTemp1 = new byte[inPatternHeader.Length];


                    var lenPatternHeader = inPatternHeader.Length;
                    for (int ii = 0; ii < lenPatternHeader; ii++)
                    {
                        // BitConverter returns bytes in host order, which is little-endian on
                        // Windows, so reversing them writes the value high byte first. Here 2
                        // becomes 00 02, and every header field below is reversed the same way.
                        inTemp1[ii] = inPatternHeader[lenPatternHeader - ii - 1];
                    }

                    // pattern_header_size is an Int32, so this gives four bytes. Reversed, 28
                    // becomes 00 00 00 1C.
                    byte[] inTempSizeHeader = BitConverter.GetBytes(pattern_header_size);
                    byte[] inTemp2 = new byte[inTempSizeHeader.Length];

                    var inTempSizeHeaderLen = inTempSizeHeader.Length;
                    for (int ii = 0; ii < inTempSizeHeaderLen; ii++)
                    {
                        inTemp2[ii] = inTempSizeHeader[inTempSizeHeaderLen - ii - 1];
                    }

                    //初期値を入れておく
                    byte[] header01temp;
                    byte[] header01;
                    // header01 is the .dat length, high byte first. A 100-byte .dat is written as
                    // 00 00 00 64.
                    header01temp = BitConverter.GetBytes(datChildDataSize);
                    header01 = new byte[header01temp.Length];

                    var header01tempLen = header01temp.Length;
                    for (int ii = 0; ii < header01tempLen; ii++)
                    {
                        header01[ii] = header01temp[header01tempLen - ii - 1];
                    }

                    // header02 is where the setting data begins in the file: 28 plus the .dat
                    // length, or 0 without bsetData.
                    byte[] header02temp = BitConverter.GetBytes(datChildHeaderSize);
                    byte[] header02 = new byte[header02temp.Length];

                    var header02tempLen = header02temp.Length;
                    for (int ii = 0; ii < header02tempLen; ii++)
                    {
                        header02[ii] = header02temp[header02tempLen - ii - 1];
                    }

                    // header03 is the setting data length, written as the same four reversed
                    // bytes.
                    byte[] header03temp = BitConverter.GetBytes(headerSize);
                    byte[] header03 = new byte[header03temp.Length];

                    var header03tempLen = header03temp.Length;
                    for (int ii = 0; ii < header03tempLen; ii++)
                    {
                        header03[ii] = header03temp[header03tempLen - ii - 1];
                    }

                    // header04 is the condition-block offset computed earlier. With bsetData
                    // present it equals the file position where cnum_data[1] is written.
                    byte[] header04temp = BitConverter.GetBytes(photoHeaderSize);
                    byte[] header04 = new byte[header04temp.Length];

                    var header04tempLen = header04temp.Length;
                    for (int ii = 0; ii < header04tempLen; ii++)
                    {
                        header04[ii] = header04temp[header04tempLen - ii - 1];
                    }

                    // header05 is the condition body size from earlier, for example 503 becomes 00
                    // 00 01 F7.
                    byte[] header05temp = BitConverter.GetBytes(photoBodySize);
                    byte[] header05 = new byte[header05temp.Length];

                    var header05tempLen = header05temp.Length;
                    for (int ii = 0; ii < header05tempLen; ii++)
                    {
                        header05[ii] = header05temp[header05tempLen - ii - 1];
                    }

                    // The fixed header is exactly 28 bytes, which is why pattern_header_size is
                    // 28. It holds 2 marker bytes, the 2-byte us_data_size, then six 4-byte
                    // fields: 28 itself, the .dat length, the setting-header offset, the
                    // setting-header length, the condition offset and the condition body size.
                    // Changing any field's width means changing 28 as well.
                    byte[] m_binaryOneConDataBody = new byte[header05.Length + header04.Length + header03.Length + header02.Length + header01.Length + inTemp2.Length + inTemp1.Length + inCmd.Length];
                    inCmd.CopyTo(m_binaryOneConDataBody, 0);
                    inTemp1.CopyTo(m_binaryOneConDataBody, inCmd.Length);
                    inTemp2.CopyTo(m_binaryOneConDataBody, inTemp1.Length + inCmd.Length);
                    header01.CopyTo(m_binaryOneConDataBody, inTemp2.Length + inTemp1.Length + inCmd.Length);
                    // These offsets use inTemp2.Length in place of header01's width, which holds
                    // only because every field here comes from a 4-byte Int32. The resulting
                    // offsets are marker 0, us_data_size 2, the value 28 at 4, header01 8,
                    // header02 12, header03 16, header04 20 and header05 24.
                    header02.CopyTo(m_binaryOneConDataBody, inTemp2.Length * 2 + inTemp1.Length + inCmd.Length);
                    header03.CopyTo(m_binaryOneConDataBody, inTemp2.Length * 2 + header02.Length + inTemp1.Length + inCmd.Length);
                    header04.CopyTo(m_binaryOneConDataBody, inTemp2.Length * 2 + header03.Length + header02.Length + inTemp1.Length + inCmd.Length);
                    header05.CopyTo(m_binaryOneConDataBody, inTemp2.Length * 2 + header04.Length + header03.Length + header02.Length + inTemp1.Length + inCmd.Length);
                    int intBodyCnt;

                    // The 28 header bytes go out first, so the .dat copy starts at offset 28,
                    // which is the position header02 is computed from.
                    for (intBodyCnt = 0; intBodyCnt < m_binaryOneConDataBody.Length; intBodyCnt++)
                    {
                        fileStream.WriteByte(m_binaryOneConDataBody[intBodyCnt]);
                    }

                    //既存Datデータ
                   
                    if (null != dataDatChild)
                    {
                        // The .dat bytes occupy offsets 28 to 28 + header01 - 1, with nothing
                        // added around them.
                        int temp;
                        for (temp = 0; temp < dataDatChild.Length; temp++)
                        {
                            fileStream.WriteByte(dataDatChild[temp]);
                        }
                    }
                   

                    // put Setting Header
                    if (null != bsetData)
                    {
                        // The setting bytes follow the .dat bytes directly, at the offset recorded
                        // in header02 whenever bsetData is non-null.
                        int intTmpCnt;
                        for (intTmpCnt = 0; intTmpCnt < bsetData.Length; intTmpCnt++)
                        {
                            fileStream.WriteByte(bsetData[intTmpCnt]);
                        }
                    }
                    //_/ _/ _/撮影条件ヘッダ

                    if (0 != conditionNum)
                    {

                        // This check always passes, since conditionNum is nonzero only when
                        // numData was non-null.
                        if (null != cnum_data)
                        {
                            // numData needs at least two bytes here. Byte 1 is written before byte
                            // 0, the same high-byte-first order as the header fields, while only
                            // byte 0 decides whether this block runs.
                            fileStream.WriteByte(cnum_data[1]);
                            //データセットの数
                            fileStream.WriteByte(numData[0]);
                            //_/ _/ _/ _/撮影条件キャプチャ設定テーブル

                            if (null != addData)
                            {
                                // addData is written in full right after the two count bytes. A
                                // null addData writes nothing, but that case has already thrown in
                                // the size calculation whenever bCamEvr was non-null.
                                int intTmpCnt;
                                for (intTmpCnt = 0; intTmpCnt < addData.Length; intTmpCnt++)
                                {
                                    fileStream.WriteByte(addData[intTmpCnt]);
                                }
                            }

                            //ファイルサイズ
                            byte[] cintCamEvrSize = sizeData;
                            if (null != cintCamEvrSize)
                            {
                                // Only the first byte of sizeData goes into the file, however long
                                // the array is.
                                fileStream.WriteByte(cintCamEvrSize[0]);
                            }

                            // The variable is reused to hold bCamEvr, so the image bytes come last
                            // in the file, after the single size byte.
                            cintCamEvrSize = bCamEvr;
                            if (null != cintCamEvrSize)
                            {
                                int intTmpCnt;
                                for (intTmpCnt = 0; intTmpCnt < cintCamEvrSize.Length; intTmpCnt++)
                                {
                                    fileStream.WriteByte(cintCamEvrSize[intTmpCnt]);
                                }
                            }
                        }
                    }
                    // Clearing these locals only drops references. The file content is fixed by
                    // what was written before Close.
                    m_binaryOneConDataBody = null;
                    inCmd = null;
                    inPatternHeader = null;
                    inTempSizeHeader = null;
                    header05temp = null;
                    header04temp = null;
                    header03temp = null;
                    header02temp = null;
                    header01temp = null;
                    inTemp1 = null;
                    inTemp2 = null;
                    header05 = null;
                    header04 = null;
                    header03 = null;
                    header02 = null;
                    header01 = null;
                    dataDatChild = null;
                    // Close flushes any buffered bytes. The success code is set only after it
                    // returns, so a failure during the final flush also ends as (5007, 5002).
                    fileStream.Close();
                    intRetCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
                }
            }
            catch (AdminConsoleException ex)
            {
                // Both catch blocks log the exception and set the same (5007, 5002) code, so
                // callers cannot tell one failure from another by the return value.
                WriteAppLog(ex);
                intRetCode = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }
            catch (Exception ex)
            {
                // Every failure, from reading the .dat to a write error part-way through, returns
                // the same code. A partly written .pcs file is not deleted here.
                WriteAppLog(ex);
                intRetCode = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }
            finally
            {
                // Only the log text depends on this; the returned code stays as set above.
                if (bKeepConfig == DeviceCtrl.IsSuccess(intRetCode))
                {
                    retStatus = "OK";
                }
                else
                {
                    retStatus = "NG";
                }
                // The elapsed time covers the whole method, including the .dat read and every byte
                // write.
                TimeSpan apiEdTime = System.DateTime.Now - ApiStTime;

                // Debug.WriteLine is compiled only into DEBUG builds, so release builds log no
                // timing. The time comes from DateTime.Now, so a clock change during the call
                // skews it.
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】PCSファイル生成処理: {0}秒 結果:{1}", apiEdTime.TotalSeconds, retStatus));
            }

            // The result is the success code, (5007, 5002), or the initial 0 when the folder was
            // missing.
            return intRetCode;
        }
        #endregion

        #region マルチカメラ向けのコード
        /// <summary>
        /// PCSファイル生成処理
        /// </summary>
        protected int CreatePCSFile_Multi(string strWinSavePath, string strWinSaveFileName, ref byte[] bsetData, ref ArrayList numDataList, ref ArrayList addDataList, ref ArrayList sizeDataList, ref ArrayList bCamEvrList)
        {
            // This is the multi-camera variant. It uses the same 28-byte header and .dat/setting
            // layout as CreatePCSFileVer2, but us_data_size is 1 and the condition block is a
            // single total-count byte followed by each camera's add data, first size byte and
            // image data. All four lists are read by position, so addDataList, sizeDataList and
            // bCamEvrList need at least numDataList.Count entries, each a byte[] or null.
            int intRetCode = 0;
            string retStatus = "NG";

            bool bKeepConfig = true;

            System.DateTime ApiStTime = System.DateTime.Now;
            Encoding enc = Encoding.UTF8;
            String pcs_fix_data = String.Empty;
            String strPCSFilePath = String.Empty;
            // datChildSize is the .dat length and becomes header01.
            Int32 datChildSize = 0;
            // This becomes header02, the setting-data offset: 28 plus the .dat length, or 0
            // without bsetData.
            Int32 datChildHeaderSize = 0;
            // intNumCnt is the running total of the first byte of every numDataList entry. The
            // count written to the file and the decision to write any entries both come from it.
            Int32 intNumCnt = 0;
            // This becomes header04. It is set from the first entry that has an image and a
            // nonzero running total, and every later such entry gives the same value.
            Int32 datOneConNumSize = 0;
            // This becomes header05. It grows with each entry that has image data once the running
            // total is nonzero.
            Int32 datOnBodyConNumSize = 0;
            FileStream fileStream = null;
            // These scratch arrays are reused for each entry in both the sizing loop and the
            // writing loop.
            Byte[] dataDatChild = null;
            Byte[] binaryOneConNumData = null;
            Byte[] binaryOneConSizeData = null;
            Byte[] binaryOneConCamImgData = null;
            Byte[] binaryOneConAdd = null;
            Byte[] numCntData = null;
            Byte[] tempsize = null;

            try
            {
                // 前段部の設定
                pcs_fix_data = "CS";                            //データ： 0x4353
                // This is 1 here and 2 in the Ver2 methods. It goes with one count byte in this
                // layout and two count bytes in Ver2.
                UInt16 us_data_size = 1;                        //                             (2byte)：0x0001
                // This is the same 28-byte fixed header as in CreatePCSFileVer2, and it is also
                // added to the .dat length for header02.
                Int32 pattern_header_size = 28;                   //固定                        (4byte)：0x0000001C

                // 既存の.datファイルが存在すれば
                if (File.Exists(strWinSavePath + "\\" + strWinSaveFileName + ".dat") == bKeepConfig)
                {
                    // The path is built by plain concatenation with a backslash, the same .dat
                    // name form CreatePCSFileVer2 uses.
                    dataDatChild = File.ReadAllBytes(strWinSavePath + "\\" + strWinSaveFileName + ".dat");
                    datChildSize = dataDatChild.Length;
                }
                else
                {
                    datChildSize = 0;
                }

                // A null bsetData makes header02 and header03 both 0, while the .dat bytes are
                // still written after the header.
                Byte[] binarySetHeader = bsetData;
                Int32 cbsetHeaderSize;
                if (null == binarySetHeader)
                {
                    cbsetHeaderSize = 0;
                    datChildHeaderSize = 0;
                }
                else
                {

                    cbsetHeaderSize = binarySetHeader.Length;

                    //----------------------Dat File--------------------
                    datChildHeaderSize = datChildSize + pattern_header_size;
                }

                //_/ _/ _/撮影条件ヘッダ
                for (int i = 0; i < numDataList.Count; i++)
                {
                    // The loop condition already reads numDataList.Count, so the list must be
                    // non-null for the loop to start at all.
                    if (numDataList != null)
                    {
                        // Each element is cast to byte[]. An element of another type throws
                        // InvalidCastException, which ends in the generic catch with (5007, 5002).
                        binaryOneConNumData = ((Byte[])(numDataList)[i]);
                        Int32 intOneNumCnt;
                        if (!Int32.TryParse(binaryOneConNumData[0].ToString(), out intOneNumCnt))
                        {
                            intNumCnt = 0;
                        }
                        else
                        {
                            // The count is a running total of each entry's first byte, so entries
                            // of 3 and 2 give 5. The reset branch never runs, because a byte's
                            // string always parses.
                            intNumCnt = intOneNumCnt + intNumCnt;
                        }

                        // intNumCnt here is the running total, not this entry's own count. An
                        // entry whose count byte is 0 still adds to the sizes once an earlier
                        // entry was nonzero. numDataList[i] must hold at least one byte.
                        if (null != ((byte[])(bCamEvrList)[i]) && intNumCnt != 0)
                        {
                            tempsize = (byte[])(numDataList)[i];
                            binaryOneConSizeData = (byte[])(sizeDataList)[i];
                            binaryOneConCamImgData = (byte[])(bCamEvrList)[i];
                            // Every entry gets the same offset: where the setting header starts
                            // plus its length. When bsetData is null both parts are 0.
                            datOneConNumSize = datChildHeaderSize + cbsetHeaderSize;
                            // The body size accumulates over entries. Each entry adds its sizeData
                            // length + image length - 1 + numData length, so two entries with
                            // 4-byte size data, 500-byte images and 2-byte counts give 505 + 505 =
                            // 1010. An entry without an image adds nothing and keeps the sum
                            // reached so far.
                            datOnBodyConNumSize = binaryOneConSizeData.Length + binaryOneConCamImgData.Length - 1 + (tempsize.Length + datOnBodyConNumSize);
                        }
                        else if (0 == intNumCnt)
                        {
                            // While every entry so far has a count of 0, both condition fields are
                            // kept at 0. An entry with a null image after a nonzero total matches
                            // neither branch and leaves both fields as they were.
                            datOneConNumSize = 0;
                            datOnBodyConNumSize = 0;
                        }
                    }
                    else
                    {
                        intNumCnt = 0;
                        datOneConNumSize = 0;
                        datOnBodyConNumSize = 0;
                    }
                }

                // A total of 5 gives the bytes 05 00 00 00, and only numCntData[0] is written
                // later. A total of 0 leaves numCntData null, so no count byte is written.
                if (intNumCnt > 0)
                {
                    // BitConverter puts the low byte first, so numCntData[0] is the low byte of
                    // the total and numCntData[1] the next one.
                    numCntData = System.BitConverter.GetBytes(intNumCnt);
                }


                // If the folder does not exist, nothing is written and the method returns its
                // initial 0, as in CreatePCSFileVer2.
                if (Directory.Exists(strWinSavePath))
                {
                    // Open the file
                    strPCSFilePath = strWinSavePath + "\\" + strWinSaveFileName + ".pcs";
                    // FileMode.Create replaces an existing .pcs of the same name.
                    fileStream = new FileStream(strPCSFilePath, FileMode.Create, FileAccess.Write);

                    // put Config
                    byte[] inCmd = enc.GetBytes(pcs_fix_data);
                    // us_data_size is 1 here, so after the reversal the bytes at offset 2 are 00
                    // 01.
                    byte[] inPatternHeader = System.BitConverter.GetBytes(us_data_size);
                    byte[] inTemp1 = new byte[inPatternHeader.Length];
                    Int32 intLoopCnt;
                    Int32 updateSettingBodySize;
                    for (intLoopCnt = 0; intLoopCnt < inPatternHeader.Length; intLoopCnt++)
                    {
                        inTemp1[intLoopCnt] = inPatternHeader[inPatternHeader.Length - intLoopCnt - 1];
                    }

                    // 28 is written at offset 4 as 00 00 00 1C.
                    byte[] inTempSizeHeader = System.BitConverter.GetBytes(pattern_header_size);
                    byte[] inTemp2 = new byte[inTempSizeHeader.Length];

                    for (intLoopCnt = 0; intLoopCnt < inTempSizeHeader.Length; intLoopCnt++)
                    {
                        inTemp2[intLoopCnt] = inTempSizeHeader[inTempSizeHeader.Length - intLoopCnt - 1];
                    }

                    //初期値を入れておく

                    byte[] header01temp = System.BitConverter.GetBytes(datChildSize);
                    // header01 holds the .dat length, high byte first.
                    byte[] header01 = new byte[header01temp.Length];

                    for (intLoopCnt = 0; intLoopCnt < header01temp.Length; intLoopCnt++)
                    {
                        header01[intLoopCnt] = header01temp[header01temp.Length - intLoopCnt - 1];
                    }

                    // header02 holds the setting-data offset, high byte first.
                    byte[] header02temp = System.BitConverter.GetBytes(datChildHeaderSize);
                    byte[] header02 = new byte[header02temp.Length];

                    for (intLoopCnt = 0; intLoopCnt < header02temp.Length; intLoopCnt++)
                    {
                        header02[intLoopCnt] = header02temp[header02temp.Length - intLoopCnt - 1];
                    }

                    // header03 holds the setting-data length, high byte first.
                    byte[] header03temp = System.BitConverter.GetBytes(cbsetHeaderSize);
                    byte[] header03 = new byte[header03temp.Length];

                    for (intLoopCnt = 0; intLoopCnt < header03temp.Length; intLoopCnt++)
                    {
                        header03[intLoopCnt] = header03temp[header03temp.Length - intLoopCnt - 1];
                    }

                    // header04 holds the condition-block offset. With bsetData present it matches
                    // the position of the count byte: 28 + .dat length + setting length.
                    byte[] header04temp = System.BitConverter.GetBytes(datOneConNumSize);
                    byte[] header04 = new byte[header04temp.Length];

                    for (intLoopCnt = 0; intLoopCnt < header04temp.Length; intLoopCnt++)
                    {
                        header04[intLoopCnt] = header04temp[header04temp.Length - intLoopCnt - 1];
                    }

                    // header05 holds the accumulated body size of the entries that have images.
                    byte[] header05temp = System.BitConverter.GetBytes(datOnBodyConNumSize);
                    byte[] header05 = new byte[header05temp.Length];

                    for (intLoopCnt = 0; intLoopCnt < header05temp.Length; intLoopCnt++)
                    {
                        header05[intLoopCnt] = header05temp[header05temp.Length - intLoopCnt - 1];
                    }

                    // This uses the same 28-byte layout and offsets as in CreatePCSFileVer2.
                    byte[] m_binaryOneConDataBody = new byte[header05.Length + header04.Length + header03.Length + header02.Length + header01.Length + inTemp2.Length + inTemp1.Length + inCmd.Length];
                    inCmd.CopyTo(m_binaryOneConDataBody, 0);
                    inTemp1.CopyTo(m_binaryOneConDataBody, inCmd.Length);
                    inTemp2.CopyTo(m_binaryOneConDataBody, inTemp1.Length + inCmd.Length);
                    header01.CopyTo(m_binaryOneConDataBody, inTemp2.Length + inTemp1.Length + inCmd.Length);
                    header02.CopyTo(m_binaryOneConDataBody, inTemp2.Length * 2 + inTemp1.Length + inCmd.Length);
                    header03.CopyTo(m_binaryOneConDataBody, inTemp2.Length * 2 + header02.Length + inTemp1.Length + inCmd.Length);
                    header04.CopyTo(m_binaryOneConDataBody, inTemp2.Length * 2 + header03.Length + header02.Length + inTemp1.Length + inCmd.Length);
                    header05.CopyTo(m_binaryOneConDataBody, inTemp2.Length * 2 + header04.Length + header03.Length + header02.Length + inTemp1.Length + inCmd.Length);
                    Int32 intHeaderCnt;

                    // The header is written first, so the .dat bytes begin at offset 28.
                    for (intHeaderCnt = 0; intHeaderCnt < m_binaryOneConDataBody.Length; intHeaderCnt++)
                    {
                        fileStream.WriteByte(m_binaryOneConDataBody[intHeaderCnt]);
                    }
                    int intDataCnt;
                    // The .dat bytes are copied unchanged; an empty .dat writes nothing.
                    if (null != dataDatChild)
                    {

                        for (intDataCnt = 0; intDataCnt < dataDatChild.Length; intDataCnt++)
                        {
                            fileStream.WriteByte(dataDatChild[intDataCnt]);
                        }
                    }

                    // put Setting Header
                    if (null != bsetData)
                    {

                        // This writes the setting data byte by byte, right after the .dat bytes.
                        updateSettingBodySize = 0;
                        while (updateSettingBodySize < bsetData.Length)
                        {
                            fileStream.WriteByte(bsetData[updateSettingBodySize]);
                            updateSettingBodySize++;

                        }
                    }
                    if (null != numCntData)
                    {
                        // Only the low byte of the total is written, so a total above 255 wraps:
                        // 300 is stored as 44. The byte is written whenever the total is positive,
                        // which is the same condition that guards the entry loop below.
                        fileStream.WriteByte(numCntData[0]);
                    }
                    // The loop visits every numDataList entry, including entries whose own count
                    // byte is 0. Those are written just like the others.
                    if (intNumCnt != 0)
                    {
                        // Entries are written in list order, skipping null arrays. Entries
                        // without image data are still written here.
                        for (Int32 j = 0; j < numDataList.Count; j++)
                        {
                            // addDataList must have an element at each index j; a missing index
                            // throws and ends in the generic catch.
                            binaryOneConAdd = (byte[])(addDataList)[j];
                            if (null != binaryOneConAdd)
                            {
                                for (intDataCnt = 0; intDataCnt < binaryOneConAdd.Length; intDataCnt++)
                                {
                                    fileStream.WriteByte(binaryOneConAdd[intDataCnt]);
                                }
                            }
                            binaryOneConSizeData = (byte[])(sizeDataList)[j];
                            if (null != binaryOneConSizeData)
                            {
                                // Only the first byte of each size entry is written.
                                fileStream.WriteByte(binaryOneConSizeData[0]);
                            }

                            // The image bytes of each entry come last in its record, right after
                            // its single size byte.
                            binaryOneConCamImgData = (byte[])(bCamEvrList)[j];
                            if (null != binaryOneConCamImgData)
                            {
                                for (intDataCnt = 0; intDataCnt < binaryOneConCamImgData.Length; intDataCnt++)
                                {
                                    fileStream.WriteByte(binaryOneConCamImgData[intDataCnt]);
                                }
                            }
                        }
                    }
                    // Clearing these references does not change what has already been written to
                    // the stream.
                    m_binaryOneConDataBody = null;
                    inCmd = null;
                    inPatternHeader = null;
                    inTempSizeHeader = null;
                    header05temp = null;
                    header04temp = null;
                    header03temp = null;
                    header02temp = null;
                    header01temp = null;
                    inTemp1 = null;
                    inTemp2 = null;
                    header05 = null;
                    header04 = null;
                    header03 = null;
                    header02 = null;
                    header01 = null;
                    // Close flushes the stream. The success code is set only after it returns.
                    fileStream.Close();
                    intRetCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
                }
            }
            catch (AdminConsoleException ex)
            {
                WriteAppLog(ex);
                // Both catch blocks return the same (5007, 5002), whatever failed.
                intRetCode = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);
                intRetCode = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }
            finally
            {
                if (bKeepConfig == DeviceCtrl.IsSuccess(intRetCode))
                {
                    retStatus = "OK";
                }
                else
                {
                    retStatus = "NG";
                }
                TimeSpan apiEdTime = System.DateTime.Now - ApiStTime;

                // This prints the elapsed seconds and OK or NG to the debug output only.
                Debug.WriteLine(string.Format("【所要時間】PCSファイル生成処理: {0}秒 結果:{1}", apiEdTime.TotalSeconds, retStatus));
            }

            // The result is the success code, (5007, 5002), or 0 when the folder was missing.
            return intRetCode;
        }

        /// <summary>
        /// PCSファイル生成処理
        /// </summary>
        protected int CreatePCSFile_MultiVer2(string strWinSavePath, string strWinSaveFileName, ref byte[] bsetData, ref ArrayList numDataList, ref ArrayList addDataList, ref ArrayList sizeDataList, ref ArrayList bCamEvrList)
        {
            // This matches CreatePCSFile_Multi except that us_data_size is 2 and the total count
            // is written as two bytes, high byte first, like the two count bytes of
            // CreatePCSFileVer2.
            int intRetCode = 0;
            string retStatus = "NG";

            bool bKeepConfig = true;

            System.DateTime ApiStTime = System.DateTime.Now;
            Encoding enc = Encoding.UTF8;
            String pcs_fix_data = String.Empty;
            String strPCSFilePath = String.Empty;
            Int32 datChildSize = 0;
            Int32 datChildHeaderSize = 0;
            Int32 intNumCnt = 0;
            Int32 datOneConNumSize = 0;
            Int32 datOnBodyConNumSize = 0;
            FileStream fileStream = null;
            Byte[] dataDatChild = null;
            Byte[] binaryOneConNumData = null;
            Byte[] binaryOneConSizeData = null;
            Byte[] binaryOneConCamImgData = null;
            Byte[] binaryOneConAdd = null;
            Byte[] numCntData = null;
            Byte[] tempsize = null;

            try
            {
                // 前段部の設定
                pcs_fix_data = "CS";                            //データ： 0x4353
                // This is 2 here, matching the two count bytes this variant writes in front of the
                // entries.
                UInt16 us_data_size = 2;                        //                             (2byte)：0x0002
                Int32 pattern_header_size = 28;                   //固定                        (4byte)：0x0000001C

                // 既存の.datファイルが存在すれば
                if (File.Exists(strWinSavePath + "\\" + strWinSaveFileName + ".dat") == bKeepConfig)
                {
                    dataDatChild = File.ReadAllBytes(strWinSavePath + "\\" + strWinSaveFileName + ".dat");
                    datChildSize = dataDatChild.Length;
                }
                else
                {
                    datChildSize = 0;
                }

                Byte[] binarySetHeader = bsetData;
                Int32 cbsetHeaderSize;
                if (null == binarySetHeader)
                {
                    cbsetHeaderSize = 0;
                    datChildHeaderSize = 0;
                }
                else
                {

                    cbsetHeaderSize = binarySetHeader.Length;

                    //----------------------Dat File--------------------
                    datChildHeaderSize = datChildSize + pattern_header_size;
                }

                //_/ _/ _/撮影条件ヘッダ
                for (int i = 0; i < numDataList.Count; i++)
                {
                    if (numDataList != null)
                    {
                        binaryOneConNumData = ((Byte[])(numDataList)[i]);
                        Int32 intOneNumCnt;
                        if (!Int32.TryParse(binaryOneConNumData[0].ToString(), out intOneNumCnt))
                        {
                            intNumCnt = 0;
                        }
                        else
                        {
                            // The total is the same running sum as in CreatePCSFile_Multi, so
                            // counts of 3, 0 and 2 give 5.
                            intNumCnt = intOneNumCnt + intNumCnt;
                        }

                        // The image array and the running total decide whether this entry adds to
                        // the offset and size fields. Its own count byte does not.
                        if (null != ((byte[])(bCamEvrList)[i]) && intNumCnt != 0)
                        {
                            tempsize = (byte[])(numDataList)[i];
                            binaryOneConSizeData = (byte[])(sizeDataList)[i];
                            binaryOneConCamImgData = (byte[])(bCamEvrList)[i];
                            // With bsetData present this equals the file position of the first
                            // count byte: 28 + .dat length + setting length.
                            datOneConNumSize = datChildHeaderSize + cbsetHeaderSize;
                            // This is the same running sum as in CreatePCSFile_Multi. One entry
                            // with a 1-byte size array, a 200-byte image and a 2-byte count adds 1
                            // + 200 - 1 + 2 = 202.
                            datOnBodyConNumSize = binaryOneConSizeData.Length + binaryOneConCamImgData.Length - 1 + (tempsize.Length + datOnBodyConNumSize);
                        }
                        else if (0 == intNumCnt)
                        {
                            datOneConNumSize = 0;
                            datOnBodyConNumSize = 0;
                        }
                    }
                    else
                    {
                        intNumCnt = 0;
                        datOneConNumSize = 0;
                        datOnBodyConNumSize = 0;
                    }
                }

                if (intNumCnt > 0)
                {
                    // The count bytes are written only when the total is positive, which is also
                    // the condition for the entry loop.
                    numCntData = System.BitConverter.GetBytes(intNumCnt);
                }


                // If the folder does not exist, nothing is written and the method returns 0.
                if (Directory.Exists(strWinSavePath))
                {
                    // Open the file
                    strPCSFilePath = strWinSavePath + "\\" + strWinSaveFileName + ".pcs";
                    fileStream = new FileStream(strPCSFilePath, FileMode.Create, FileAccess.Write);

                    // put Config
                    byte[] inCmd = enc.GetBytes(pcs_fix_data);
                    // us_data_size 2 is written at offset 2 as 00 02, the same as in
                    // CreatePCSFileVer2.
                    byte[] inPatternHeader = System.BitConverter.GetBytes(us_data_size);
                    byte[] inTemp1 = new byte[inPatternHeader.Length];
                    Int32 intLoopCnt;
                    Int32 updateSettingBodySize;
                    for (intLoopCnt = 0; intLoopCnt < inPatternHeader.Length; intLoopCnt++)
                    {
                        inTemp1[intLoopCnt] = inPatternHeader[inPatternHeader.Length - intLoopCnt - 1];
                    }

                    byte[] inTempSizeHeader = System.BitConverter.GetBytes(pattern_header_size);
                    byte[] inTemp2 = new byte[inTempSizeHeader.Length];

                    for (intLoopCnt = 0; intLoopCnt < inTempSizeHeader.Length; intLoopCnt++)
                    {
                        inTemp2[intLoopCnt] = inTempSizeHeader[inTempSizeHeader.Length - intLoopCnt - 1];
                    }

                    //初期値を入れておく

                    byte[] header01temp = System.BitConverter.GetBytes(datChildSize);
                    byte[] header01 = new byte[header01temp.Length];

                    for (intLoopCnt = 0; intLoopCnt < header01temp.Length; intLoopCnt++)
                    {
                        header01[intLoopCnt] = header01temp[header01temp.Length - intLoopCnt - 1];
                    }

                    byte[] header02temp = System.BitConverter.GetBytes(datChildHeaderSize);
                    byte[] header02 = new byte[header02temp.Length];

                    for (intLoopCnt = 0; intLoopCnt < header02temp.Length; intLoopCnt++)
                    {
                        header02[intLoopCnt] = header02temp[header02temp.Length - intLoopCnt - 1];
                    }

                    byte[] header03temp = System.BitConverter.GetBytes(cbsetHeaderSize);
                    byte[] header03 = new byte[header03temp.Length];

                    for (intLoopCnt = 0; intLoopCnt < header03temp.Length; intLoopCnt++)
                    {
                        header03[intLoopCnt] = header03temp[header03temp.Length - intLoopCnt - 1];
                    }

                    byte[] header04temp = System.BitConverter.GetBytes(datOneConNumSize);
                    byte[] header04 = new byte[header04temp.Length];

                    for (intLoopCnt = 0; intLoopCnt < header04temp.Length; intLoopCnt++)
                    {
                        header04[intLoopCnt] = header04temp[header04temp.Length - intLoopCnt - 1];
                    }

                    byte[] header05temp = System.BitConverter.GetBytes(datOnBodyConNumSize);
                    byte[] header05 = new byte[header05temp.Length];

                    for (intLoopCnt = 0; intLoopCnt < header05temp.Length; intLoopCnt++)
                    {
                        header05[intLoopCnt] = header05temp[header05temp.Length - intLoopCnt - 1];
                    }

                    // This uses the same 28-byte layout and offsets as in CreatePCSFileVer2.
                    byte[] m_binaryOneConDataBody = new byte[header05.Length + header04.Length + header03.Length + header02.Length + header01.Length + inTemp2.Length + inTemp1.Length + inCmd.Length];
                    inCmd.CopyTo(m_binaryOneConDataBody, 0);
                    inTemp1.CopyTo(m_binaryOneConDataBody, inCmd.Length);
                    inTemp2.CopyTo(m_binaryOneConDataBody, inTemp1.Length + inCmd.Length);
                    header01.CopyTo(m_binaryOneConDataBody, inTemp2.Length + inTemp1.Length + inCmd.Length);
                    header02.CopyTo(m_binaryOneConDataBody, inTemp2.Length * 2 + inTemp1.Length + inCmd.Length);
                    header03.CopyTo(m_binaryOneConDataBody, inTemp2.Length * 2 + header02.Length + inTemp1.Length + inCmd.Length);
                    header04.CopyTo(m_binaryOneConDataBody, inTemp2.Length * 2 + header03.Length + header02.Length + inTemp1.Length + inCmd.Length);
                    header05.CopyTo(m_binaryOneConDataBody, inTemp2.Length * 2 + header04.Length + header03.Length + header02.Length + inTemp1.Length + inCmd.Length);
                    Int32 intHeaderCnt;

                    for (intHeaderCnt = 0; intHeaderCnt < m_binaryOneConDataBody.Length; intHeaderCnt++)
                    {
                        fileStream.WriteByte(m_binaryOneConDataBody[intHeaderCnt]);
                    }
                    int intDataCnt;
                    if (null != dataDatChild)
                    {

                        for (intDataCnt = 0; intDataCnt < dataDatChild.Length; intDataCnt++)
                        {
                            fileStream.WriteByte(dataDatChild[intDataCnt]);
                        }
                    }

                    // put Setting Header
                    if (null != bsetData)
                    {

                        updateSettingBodySize = 0;
                        while (updateSettingBodySize < bsetData.Length)
                        {
                            fileStream.WriteByte(bsetData[updateSettingBodySize]);
                            updateSettingBodySize++;

                        }
                    }
                    // The count bytes and every entry are written only when the total is nonzero.
                    // A list whose counts are all 0 ends the file right after the setting data.
                    if (intNumCnt != 0)
                    {
                        if (null != numCntData)
                        {
                            // This writes the low 16 bits of the total, high byte first: 300
                            // becomes 01 2C. Totals above 65535 lose their upper bits.
                            fileStream.WriteByte(numCntData[1]);
                            fileStream.WriteByte(numCntData[0]);
                        }
                        // Each entry is written as its add bytes, then the first byte of its size
                        // array, then its image bytes, in list order. Null arrays are skipped.
                        for (Int32 j = 0; j < numDataList.Count; j++)
                        {
                            binaryOneConAdd = (byte[])(addDataList)[j];
                            if (null != binaryOneConAdd)
                            {
                                for (intDataCnt = 0; intDataCnt < binaryOneConAdd.Length; intDataCnt++)
                                {
                                    fileStream.WriteByte(binaryOneConAdd[intDataCnt]);
                                }
                            }
                            binaryOneConSizeData = (byte[])(sizeDataList)[j];
                            if (null != binaryOneConSizeData)
                            {
                                fileStream.WriteByte(binaryOneConSizeData[0]);
                            }

                            // An entry with no image still has its add bytes and size byte written
                            // here, even though it added nothing to header05.
                            binaryOneConCamImgData = (byte[])(bCamEvrList)[j];
                            if (null != binaryOneConCamImgData)
                            {
                                for (intDataCnt = 0; intDataCnt < binaryOneConCamImgData.Length; intDataCnt++)
                                {
                                    fileStream.WriteByte(binaryOneConCamImgData[intDataCnt]);
                                }
                            }
                        }
                    }
                    m_binaryOneConDataBody = null;
                    inCmd = null;
                    inPatternHeader = null;
                    inTempSizeHeader = null;
                    header05temp = null;
                    header04temp = null;
                    header03temp = null;
                    header02temp = null;
                    header01temp = null;
                    inTemp1 = null;
                    inTemp2 = null;
                    header05 = null;
                    header04 = null;
                    header03 = null;
                    header02 = null;
                    header01 = null;
                    // Close flushes the stream, and only then is the success code set, so a
                    // failure while flushing returns (5007, 5002).
                    fileStream.Close();
                    intRetCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
                }
            }
            catch (AdminConsoleException ex)
            {
                WriteAppLog(ex);
                intRetCode = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);
                intRetCode = DeviceCtrl.MakeDllRetCode(5007, 5002);
            }
            finally
            {
                if (bKeepConfig == DeviceCtrl.IsSuccess(intRetCode))
                {
                    retStatus = "OK";
                }
                else
                {
                    retStatus = "NG";
                }
                TimeSpan apiEdTime = System.DateTime.Now - ApiStTime;

                Debug.WriteLine(string.Format("【所要時間】PCSファイル生成処理: {0}秒 結果:{1}", apiEdTime.TotalSeconds, retStatus));
            }

            // The result is the success code, (5007, 5002), or 0 when the folder was missing.
            return intRetCode;
        }
        #endregion
    }
}
