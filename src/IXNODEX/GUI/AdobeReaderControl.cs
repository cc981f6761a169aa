/*
 * Hosts an ActiveX control created from the class id passed to AxHost. LoadFile, Print and SetView
 * are forwarded to the control's underlying object by late-bound reflection calls, so no interop
 * assembly is referenced.
 */
namespace IXNODEX.GUI
{
	using System.Reflection;
	using System.Windows.Forms;

	public class AdobeReaderControl : AxHost
	{
		public AdobeReaderControl() : base(clsid: "{CA8A9780-280D-11CF-A24D-444553540000}")
		{
		}

		public void LoadFile(string path)
		{
			GetOcx().GetType().InvokeMember("LoadFile", BindingFlags.OptionalParamBinding | BindingFlags.InvokeMethod, null, GetOcx(), new object[] { path });
		}

		public void Print()
		{
			GetOcx().GetType().InvokeMember("Print", BindingFlags.OptionalParamBinding | BindingFlags.InvokeMethod, null, GetOcx(), new object[0]);
		}

		public void SetView(string mode)
		{
			GetOcx().GetType().InvokeMember("SetView", BindingFlags.OptionalParamBinding | BindingFlags.InvokeMethod, null, GetOcx(), new object[] { mode });
		}
	}
}
