/*
 * Checks how DeviceCtrl packs a result class and a detail into one int return code, and when such
 * a code counts as success. It also checks the text helpers that take a keyword's value from a
 * device page and join CGI parameters.
 */
using System.Collections.Generic;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Xunit;

namespace Lorvolin.Bus.AdminConsole.Tests
{
	public class DeviceCtrlTests
	{
		[Fact]
		public void ReturnCodeKeepsClassAndDetailAndOnlyFiveThousandTwiceIsSuccess()
		{
			int nRet = DeviceCtrl.MakeDllRetCode(7002, 404);
			Assert.Equal(7002, DeviceCtrl.GetDllErrClass(nRet));
			Assert.Equal(404, DeviceCtrl.GetDllErrDetail(nRet));
			Assert.False(DeviceCtrl.IsSuccess(nRet));
			// 0x1388 is 5000 decimal, so this code has 5000 in both halves and passes. A class of
			// 5000 with any other detail, as on the next line, fails.
			Assert.True(DeviceCtrl.IsSuccess(DeviceCtrl.MakeDllRetCode(0x1388, 0x1388)));
			Assert.False(DeviceCtrl.IsSuccess(DeviceCtrl.MakeDllRetCode(5000, 5061)));
			Assert.True(DeviceCtrl.IsSuccess(DeviceCtrl.MakeDllRetCode(DeviceCtrl.eErrClasses.Success, 5000)));
		}

		[Fact]
		public void KeywordValueIsTheRestOfItsLine()
		{
			DeviceCtrl ctrl = new DeviceCtrl();
			string page = "var giUseSd = 1;\r\nIMAGESELECT,\"3m\"\nMode: 2";
			// The value starts right after the keyword, so the leading space and the semicolon
			// stay, and it ends at the line break.
			Assert.Equal(" 1;", ctrl.FindKeywordByHtmlText(page, "var giUseSd ="));
			Assert.Equal("3m\"", ctrl.GetKeywordString("IMAGESELECT,\"", page, true));
			Assert.Equal("2", ctrl.GetKeywordString("Mode:", page));
			Assert.Null(ctrl.GetKeywordString("IP:", page, true));
			Assert.Equal("a=1&b=2", ctrl.CombainCGIParms(new List<string> { "a=1", "b=2" }));
		}
	}
}
