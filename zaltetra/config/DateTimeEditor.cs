/*
 * A date/time editor that reports editor type 9 and viewer type 3, writes its limits into DATETIME
 * buffers supplied by the caller, and passes its format to ZALTETRA.Tools.StrToWchar.
 */
using System;

namespace zaltetra.config
{
	class DateTimeEditor : CEditor
	{
		private DateTime minLimit;
		private DateTime maxLimit;
		private string format;

		public override unsafe void GetEditorDesc(EDITOR_DESC*pDesc)
		{
			pDesc->EditorType = (Byte)9;
			pDesc->ItemCount = 0;
			// MaxLimit and MinLimit must point to writable DATETIME buffers; the maximum is
			// written first.
			SetDateToBuffer((DATETIME*)pDesc->MaxLimit.ToPointer(),this.maxLimit);
			SetDateToBuffer((DATETIME*)pDesc->MinLimit.ToPointer(),this.minLimit);
			ZALTETRA.Tools.StrToWchar(this.format, pDesc->Format);
		}
		public unsafe static void SetDateToBuffer(DATETIME* buffer, System.DateTime dt)
		{
			ZALTETRA.Tools.SetDateToBuffer(buffer, dt);
		}

		public override unsafe void GetViewerDesc(VIEWER_DESC* pDesc)
		{
			pDesc->ViewerType = (Byte)3;
			pDesc->ItemCount = 0;
			ZALTETRA.Tools.StrToWchar(this.format, pDesc->Format);
		}
	}
}
