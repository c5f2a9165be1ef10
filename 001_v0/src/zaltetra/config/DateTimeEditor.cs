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
			pDesc->EditorDescription.DateTimeEditor.maskFlags = (Byte)0;
			SetDateToBuffer((DATETIME*)pDesc->EditorDescription.DateTimeEditor.maxLimit.ToPointer(),this.maxLimit);
			SetDateToBuffer((DATETIME*)pDesc->EditorDescription.DateTimeEditor.minLimit.ToPointer(),this.minLimit);
			ce208.Tools.StrToWchar(this.format, (System.IntPtr)pDesc->EditorDescription.DateTimeEditor.format.ToPointer());
		}
		public unsafe static void SetDateToBuffer(DATETIME* buffer, System.DateTime dt)
		{
			*(Int16*)(((byte*)buffer + 0 * sizeof(Int16))) = (Int16)dt.Year;
			*(Int16*)(((byte*)buffer + 1 * sizeof(Int16))) = (Int16)dt.Month;
			*(Int16*)(((byte*)buffer + 2 * sizeof(Int16))) = (Int16)dt.Day;
			*(Int16*)(((byte*)buffer + 3 * sizeof(Int16))) = (Int16)dt.Hour;
			*(Int16*)(((byte*)buffer + 4 * sizeof(Int16))) = (Int16)dt.Minute;
			*(Int16*)(((byte*)buffer + 5 * sizeof(Int16))) = (Int16)dt.Second;
		}

		public override unsafe void GetViewerDesc(VIEWER_DESC* pDesc)
		{
			pDesc->ViewerType = (Byte)3;
			pDesc->ViewerDescription.FormatedStringViewer.BufferSize = 0;
			ce208.Tools.StrToWchar(this.format, (System.IntPtr)pDesc->ViewerDescription.FormatedStringViewer.format.ToPointer());
		}
	}
}
