/*
 * Handles the file-handling and cleanup side of the camera control. Small range checks sort model
 * numbers into the 304 group (12 to 16) and the 314 group (17 to 21). A camera's setup files are
 * staged in the shared DllLog folder under a name prefixed with the camera's slot number:
 * ConvertCamSetupFileCopyNT304 fills that staging area from the slot's path, and DownloadSaveNT304
 * copies it back out to a freshly emptied folder. Every copy clears the read-only flag on the
 * target so later overwrites succeed. Disposing stops and releases any running up/download worker.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

using Access304 = Lorvolin.Bus.AdminConsole.AcDocument.Access304Struct;



namespace Lorvolin.Bus.AdminConsole.CameraControl {

	public partial class SACamControl : DeviceCtrl, IDisposable {

		/// <summary>
		/// True for models 17 to 20, so 21 is excluded, unlike checkNT314.
		/// </summary>
		private bool checkNT314_n(int Model)
		{
			return ((17 <= Model) && (Model <= 20)) ? true : false;
		}



		/// <summary>
		/// True for models 17 to 21 inclusive.
		/// </summary>
		private bool checkNT314(int Model)
		{
			return ((17 <= Model) && (Model <= 21)) ? true : false;
		}



		/// <summary>
		/// True for models 12 to 15, so 16 is excluded, unlike checkNT304.
		/// </summary>
		private bool checkNT304_n(int Model)
		{
			return ((12 <= Model) && (Model <= 15)) ? true : false;
		}



		/// <summary>
		/// True for models 12 to 16 inclusive.
		/// </summary>
		private bool checkNT304(int Model)
		{
			return ((12 <= Model) && (Model <= 16)) ? true : false;
		}



		/// <summary>
		/// Covers both the 304 and 314 ranges, 12 to 21.
		/// </summary>
		private bool checkNT3x4(int Model)
		{
			return ((12 <= Model) && (Model <= 21)) ? true : false;
		}



		public enum eSystemCfgSizeNT3x4 {
			ByteNT304 = 12412,
			ByteNT314 = 14912,
			Dummy     = 0
		}


		/// <summary>
		/// Returns true only when slot n is marked checked, its cam_inf equals type and IsSuccess
		/// accepts its stored error code; any failed test returns false.
		/// </summary>
		public bool CamExist(int n, int type) {

			if ( !SaCamStdafx2.ether_cam[n].check ) return false;
			if ( SaCamStdafx2.ether_cam[n].cam_inf != type ) return false;
			if ( IsSuccess( SaCamStdafx2.ether_cam[n].error ) ) return true;

			return false;

		}

		/// <summary>
		/// Resets all 256 shared ether_cam slots and their parallel name, MAC and version arrays to
		/// empty or -1 values, so CamExist sees no checked camera until a slot is filled again.
		/// </summary>
		public void clear_ether_cam(int mode) {

			int i = 0;

			for(i=0; i<256; i++) {
				SaCamStdafx2.ether_cam[i].check			= false;
				SaCamStdafx2.ether_cam[i].cam_inf		= -1;
				SaCamStdafx2.ether_cam[i].ip_addr		= string.Empty;
				SaCamStdafx2.ether_cam[i].http_port		= -1;
				SaCamStdafx2.ether_cam[i].ftpPort		= -1;
				SaCamStdafx2.ether_cam[i].addr			= string.Empty;
				SaCamStdafx2.ether_cam[i].pass			= string.Empty;
				SaCamStdafx2.ether_cam[i].error			= MakeDllRetCode(0x1388,0x1388);
				SaCamStdafx2.ether_cam[i].nt304[0]		= -1;
				SaCamStdafx2.ether_cam[i].nt304[1]		= -1;
				SaCamStdafx2.ether_cam[i].nt304[2]		= -1;
				SaCamStdafx2.ether_cam[i].nt304[3]		= -1;
				SaCamStdafx2.ModelName[i]				= "";
				SaCamStdafx2.camMAC[i]					= "";
				SaCamStdafx2.camVersion[i]				= "";
			}

			SaCamStdafx2.f_Up_Item = -1;

		}


		/// <summary>
		/// NT304からの振り替えバイナリファイルに書き込む
		/// </summary>
		private bool ConvertCamSetupFileCopyNT304(int no){

			string strCopyPath	 = xstrPath[no];
			int cam_inf			 = xnModelNo[no];
			string [ ] setfile;

			// Models 12-16 use the 304 file table and 17-21 the 314 table; any other model copies
			// nothing and returns false.
			switch (cam_inf) {
				case 12:
				case 13:
				case 14:
				case 15:
				case 16:
					setfile = SaCamStdafx2.FTPFILETBL_304;
					break;
				case 17:
				case 18:
				case 19:
				case 20:
				case 21:
					setfile = SaCamStdafx2.FTPFILETBL_314;
					break;
				default	:
					return false;
			}

			try {
				// The staging folder must exist before any copy; if it can't be created, the error
				// is shown and nothing is copied.
				Directory.CreateDirectory(SharedInstance.DataPath + "\\DllLog\\");
			}catch(Exception ex) {
				MessageBox.Show(ex.Message,"Error");
				return false;
			}

			for(int i = 0 ; i < setfile.Length ; i++) {
				//バイナリファイルを持って来る
				string strInFileName  = strCopyPath + "\\" + setfile[i];
				// The staged name is the slot number followed by the file name, so slot 3 and file
				// "A.bin" give "DllLog\3A.bin", which keeps files from different slots apart.
				string strOutFileName = SharedInstance.DataPath +
					"\\DllLog\\" + Convert.ToString(no) + setfile[i];


				//ファイル名が同じとき忘れずにチェックすべし。
				if(File.Exists(strInFileName)==true) {
					File.Copy(strInFileName,strOutFileName,true);

					///// 書き込み属性を解除。 //////////////////////////////

					FileAttributes fileAttribute =
						File.GetAttributes(strOutFileName);

					// Clear ReadOnly. The copy can keep the read-only flag of the
					// source, and a later File.Copy with overwrite onto a read-only file would
					// fail.
					fileAttribute = (FileAttributes)(
						(int)fileAttribute & ~(int)FileAttributes.ReadOnly);

					File.SetAttributes(strOutFileName,fileAttribute);
				}else {
					// AVMDAREA_ and AVMDPOLY_ files may be absent and are skipped; any other
					// missing file is logged and ends the copy with false, leaving files already
					// staged in place.
					if(setfile[i].IndexOf("AVMDAREA_") >= 0 ||
						setfile[i].IndexOf("AVMDPOLY_") >= 0) {
						continue;
					}else {
						SaCamStdafx2.ssFileWrite(no
							,"■NT304 Error■ [" +setfile[i] + "]ファイルが無い");
						return false;
					}
				}

			}

			return true;

		}


		//--------点 NT314カメラにてファイルコピー（置換え）
		private int ConvertCamSetupFileX(string fileName1,string fileName2) {

			// コピー
			if(File.Exists(fileName1)==true) {
				// Returns 5000 after a successful copy with the read-only flag cleared, and 1 when
				// the source file doesn't exist.
				File.Copy(fileName1,fileName2,true);
///// 1014↑書き込み属性を解除
                FileAttributes fileAttribute =
                    File.GetAttributes(fileName2) & ~FileAttributes.ReadOnly;

				File.SetAttributes(fileName2,fileAttribute);
///// 0926↑属性を解除
				return 5000;
			}

			return 1;		// エラーを返す

		}

		/// <summary>
		/// Same as the overload above, but the source is the camera's csvFile; a null csvFile
		/// returns 1 without touching the file system.
		/// </summary>
		private int ConvertCamSetupFileX(PropCamera propCamera,string fileName) {

			// コピー
			if(propCamera.csvFile != null && File.Exists(propCamera.csvFile) == true) {
				File.Copy(propCamera.csvFile,fileName,true);
///// 1014↑書き込み属性を解除
                FileAttributes fileAttribute =
                    File.GetAttributes(fileName) & ~FileAttributes.ReadOnly;

				File.SetAttributes(fileName,fileAttribute);
///// 0926↑属性を解除
				return 5000;
			}

			return 1;		// エラーを返す
		}


		/// <summary>
		/// バイナリファイルを振り替えデータファイルに書き込む
		/// </summary>
		/// <param name="n">書き込む先の位置</param>
		/// <param name="x">書き込む元の位置</param>
		private void AddUpLoadPropCamera(int n,int x) {

			// Index into the nt304 settings, taken as the offset within a model group: model 14
			// gives 2 and model 19 gives 2; models 16, 21 and any others give 0.
			int tmpNT304;

			switch (this.xnModelNo[x]) {
				case 12:
				case 13:
				case 14:
				case 15:
					tmpNT304 = this.xnModelNo[x] - 12;
					break;
				case 17:
				case 18:
				case 19:
				case 20:
					tmpNT304 = this.xnModelNo[x] - 17;
					break;
				default	:
					tmpNT304 = 0;
					break;
			}

			//SaCamStdafx2構造体のNT304の内容を代入する
			xpropCamera[n].Set_NT304(tmpNT304,this.xpropCamera[x]);

			// SetAll runs while ModelNo is temporarily 12, and the real model number is restored
			// right after.
			int tmpModelNo						  = this.xpropCamera[n].ModelNo;
			this.xpropCamera[n].ModelNo			  = 12;
			this.xpropCamera[n].SetAll();
			this.xpropCamera[n].ModelNo			  = tmpModelNo;

			Access304 a304						  = new Access304();
			// Passed by ref through a local copy, so any change CopyToBuffAll makes to the version
			// doesn't reach xpropCamera[n].Version.
			string strVersion 					  = this.xpropCamera[n].Version;

			Access304.CopyToBuffAll(ref this.xpropCamera[n].camType
				,ref strVersion
				,ref this.xpropCamera[n].SetupInf0
				,ref this.xpropCamera[n].SetupInf1
				,ref this.xpropCamera[n].SetupInf2,n);
		}

		private bool DownloadSaveNT304(int no,string Path) {

			string[ ] setfname = null;
			string Instem = null;
			string Outstem = null;
			System.Exception ex = null;
			DirectoryInfo dirInfo = null;
			System.Exception ex1 = null;


			switch (xnModelNo[no]) {
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
				setfname = SaCamStdafx2.FTPFILETBL_304;
				break;
			case 17:
			case 18:
			case 19:
			case 20:
			case 21:
				setfname = SaCamStdafx2.FTPFILETBL_314;
				break;
			} //switch

			//インストールディレクトリ以下に該当フォルダがあったら削除する
			try {
				// The target folder is deleted with all its contents and then recreated, so files
				// from an earlier download don't remain.
				dirInfo = new DirectoryInfo(Path);
				if(dirInfo.Exists) {
					dirInfo.Delete(true);
				}

				Directory.CreateDirectory(Path);
			}catch(Exception) {
				return false;
			}
			// ダウンロード用のフォルダを作成
			try {
				Directory.CreateDirectory(SharedInstance.DataPath + "\\DllLog\\");

			}catch(Exception ex2) {
				ex1 = ex2;
				MessageBox.Show(ex1.Message,"Error");
				return false;
			}

			//振替ファイルもこのフォルダに作成する
			int i = 0;
			// An exception stops the loop, is logged and ends with false, and
			// missing source files are skipped without a log entry.
			try {
				// Reads each staged "DllLog\{no}{name}" file written by
				// ConvertCamSetupFileCopyNT304 and copies it to Path under its plain name.
				for(i = 0 ; i < setfname.Length ; i++) {

					//バイナリファイルを持って来る（NT３０４形式のファイル）

					//読み込み
					Instem = SharedInstance.DataPath + "\\DllLog\\" +
						Convert.ToString(no) + setfname[i];

					//書き込み
					Outstem = Path + "\\" + setfname[i];


					//ファイル名が同じとき忘れずにチェックすべし。
					// バイナリファイルをコピー
					if(File.Exists(Instem)==true) {
						File.Copy(Instem,Outstem,true);

						///// 書き込み属性を解除。 //////////////////////////////
						FileAttributes fileAttribute =
							File.GetAttributes(Outstem);

						fileAttribute = (FileAttributes)(
							(int)fileAttribute & ~(int)FileAttributes.ReadOnly);

						File.SetAttributes(Outstem,fileAttribute);
					}
				} //for i
			}catch(Exception ex3) {
				ex = ex3;
				SaCamStdafx2.ssFileWrite(no,
					"★ " + ex + " :" + setfname[i]);
				return false;
			}

			return true;
		}


		private void StopUpDownLoad() {

			// After Stop_UpDownLoadExe the worker is disposed and the field is set to null, so a
			// second call does nothing.
			if (this.upDownLoadExe != null ) {
                upDownLoadExe.Stop_UpDownLoadExe();
				if (upDownLoadExe != null) ((IDisposable) upDownLoadExe).Dispose();
				this.upDownLoadExe = null;
			}

		}

		public string GetStrPath(int no) {
			return this.xstrPath[no];
		}


		#region リソースの開放処理

		// -------------------------------- リソースの開放処理

		/// <summary>このクラスが使用するリソースを解放する。</summary>
		protected virtual void Dispose (bool disposing) {

			// With disposing false nothing is released; the worker is only stopped from the public
			// Dispose path.
			if (disposing) {
				StopUpDownLoad();
			}

		}


		/// <summary>このクラスが使用するリソースを解放する。</summary>
		public	void Dispose () {
			Dispose (true);
			// Tells the garbage collector that no finalizer run is needed for this object, since
			// the cleanup has already been done.
			GC.SuppressFinalize (this);
		}

		// -------------------------------- リソースの開放処理
		#endregion		// リソースの開放処理

	}
}
