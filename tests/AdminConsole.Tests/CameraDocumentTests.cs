using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Xunit;

namespace Lorvolin.Bus.AdminConsole.Tests
{
	public class CameraDocumentTests
	{
		private static SADeviceProperty Create(int modelNo, int findVersion, string version)
		{
			SADeviceProperty prop = null;
			int nRet = SADeviceProperty.CreateInstance((int)SystemAdmin.eSaDeviceKinds.Camera, modelNo, findVersion, version, ref prop);
			Assert.True(DeviceCtrl.IsSuccess(nRet));
			return prop;
		}

		[Fact]
		public void CreateInstancePicksTheClassOfModelAndVersionWithItsDefaults()
		{
			Assert.IsType<PropCameraSP509v13>(Create(98, SADeviceProperty.FindVersion.SECONDGENERATION, "1.30"));
			Assert.IsType<PropCameraSP509>(Create(98, SADeviceProperty.FindVersion.SECONDGENERATION, "1.20"));
			Assert.IsType<PropCameraSP509>(Create(98, SADeviceProperty.FindVersion.ModelProp, "1.30"));
			Assert.Equal(3, ((SaPropCameraNT304Latest)Create(14, SADeviceProperty.FindVersion.ModelProp, null)).ChNo);

			PropCamera camera = (PropCamera)Create(116, SADeviceProperty.FindVersion.SECONDGENERATION, "2.00");
			Assert.IsType<PropCameraSW458>(camera);
			Assert.Equal(116, camera.ModelNo);
			Assert.Equal(string.Empty, camera.GetValue((int)SADeviceProperty.eCamera.CameraTitle));
			Assert.Equal((int)SADeviceProperty.eMpegCompressionMode.enumH264, camera.GetValue(PropCamera.PropFuncs.PropIndexMpegCompression));
			Assert.Equal(4, camera.GetMaximumPropertyItemCount(PropCamera.PropFuncs.PropIndexVmdRect));
			Assert.Null(camera.GetValue(PropCamera.PropFuncs.PropIndexVmdRect, 4));
			Assert.False(camera.UploadTargetFlag[(int)SADeviceProperty.eCamera.CameraTitle]);

			camera.SetValue((int)SADeviceProperty.eCamera.CameraTitle, "Gate");
			Assert.Equal("Gate", camera.GetValue(1));
			Assert.True(camera.UploadTargetFlag[1]);

			SADeviceProperty none = null;
			Assert.False(DeviceCtrl.IsSuccess(SADeviceProperty.CreateInstance((int)SystemAdmin.eSaDeviceKinds.MOBILE, 116, 0, null, ref none)));
			Assert.Null(none);
		}

		[Fact]
		public void CamEvrAddrSizeGetReadsTheModelsRecordsFromResProtocolXml()
		{
			string address = null, size = null;
			PropCameraSW458 sw458 = new PropCameraSW458();
			Assert.True(sw458.CamEvrAddrSizeGet(0, ref address, ref size));
			Assert.Equal("0213", address);
			Assert.Equal("0E", size);
			Assert.True(sw458.CamEvrAddrSizeGet(16, ref address, ref size));
			Assert.Equal("02F3", address);
			Assert.False(sw458.CamEvrAddrSizeGet(17, ref address, ref size));
			Assert.True(new PropCameraSW396().CamEvrAddrSizeGet(735, ref address, ref size));
			Assert.False(new PropCamera().CamEvrAddrSizeGet(0, ref address, ref size));
		}

		[Fact]
		public void TextHelpersCutTheValuesOfTheCameraPages()
		{
			string network = "var giDhcp = 0;\r\nvar gsIp1 = \"127\"; var gsIp2 = \"0\";\r\nvar gsDns = \"manual\";";
			Assert.Equal("127", SaCamStdafx2.get_Item_ss(network, "var gsIp1"));
			Assert.Equal("manual", SaCamStdafx2.get_Item_ss(network, "var gsDns"));
			Assert.Null(SaCamStdafx2.get_Item_ss(network, "var gsMask1"));
			Assert.Equal("SER42", SaCamStdafx2.get_Item_ss("sSiri=SER42", "sSiri="));

			string info = "NAME=NS202\r\nMAC=02-00-00-01-02-03\r\nVERSION=1.25";
			Assert.Equal("02-00-00-01-02-03", SaCamStdafx2.get_Item_ss2(info, "MAC="));
			Assert.Equal("1.25", SaCamStdafx2.get_Item_ss2(info, "VERSION="));
			Assert.Null(SaCamStdafx2.get_Item_ss2(info, "SERIAL="));

			Assert.Equal("03", SaCamStdafx2.get_Item_ss3("02-00-00-01-02-03", 6, " -"));
			Assert.Null(SaCamStdafx2.get_Item_ss3("02-00-00-01-02-03", 7, " -"));
			Assert.Equal("SER42", SaCamStdafx2.get_Item_ss3_s(SaCamStdafx2.get_Item_ss("sMacInfo = \"a&b&SER42\";", "sMacInfo = "), 3, "&"));
			Assert.Equal("1.0.0.127", SaCamStdafx2.convertADDRtoString(0x7F000001));
		}
	}
}
