using System;
using System.Collections.Generic;
using System.Globalization;

namespace ZALTETRA.Config
{
    //Типы параметров ce308 (PARAMETER_DESC.ParamType): 1 - преобразуемый, 2 - чтение/запись
    enum ConstDataParametr : byte
    {
        ConvertParam = 1,
        HexParam = 2,
    }

    enum ParametrOption : byte
    {
        /// <summary>
        /// IsWriting and IsHex both equal 2, so a test for either one matches the same values.
        /// </summary>
        IsWriting = 2,
        IsHex = 2,
    }

    //Типы редакторов (EDITOR_DESC.EditorType) и просмотрщиков (VIEWER_DESC.ViewerType)
    enum EDITOR_DESC_TYPE : byte
    {
        Items = 10,
    }

    enum VIEWER_DESC_TYPE : byte
    {
        GetValue = 2,
        SelectItems = 4,
    }

    /// <summary>
    /// Список значений с заголовками: редактор-список (EditorType 1, значения long) и просмотрщик-список (4)
    /// </summary>
    class ListEditorBase : ConfigEditor
    {
        protected List<LongListItem> items = new List<LongListItem>();
        protected byte editorType = 1;

        public void AddItem(int captionID, long value)
        {
            items.Add(new LongListItem(captionID, value));
        }

        /// <summary>
        /// Without an explicit value, an item gets its position: the third item added this way gets
        /// 2. Mixed with explicit values, this can repeat a value.
        /// </summary>
        public void AddItem(int captionID)
        {
            items.Add(new LongListItem(captionID, items.Count));
        }

        public unsafe override void GetEditorDesc(EDITOR_DESC* pDesc)
        {
            // The bounds are the fixed text "0". The choices are delivered one by one through
            // GetEditorItemDesc for itemID 0..Count-1.
            SetEditorDesc(pDesc, editorType, "0", "0", "", items.Count);
        }

        public unsafe override void GetEditorItemDesc(int itemID, EDITOR_ITEM_DESC* pDesc)
        {
            // The value is sent as decimal text. An itemID outside the list throws
            // ArgumentOutOfRangeException.
            SetEditorItemDesc(pDesc, items[itemID].captionID, items[itemID].value.ToString());
        }

        public unsafe override void GetViewerDesc(VIEWER_DESC* pDesc)
        {
            pDesc->ViewerType = 4;
            pDesc->ItemCount = items.Count;
        }

        public unsafe override void GetViewerItemDesc(int itemID, int* pCaptionID)
        {
            *pCaptionID = items[itemID].captionID;
        }
    }

    /// <summary>
    /// Ввод значения в границах: целое (EditorType 5), дробное (6), строка (7, границы - длина)
    /// </summary>
    class RangeEditorBase : ConfigEditor
    {
        /// <summary>
        /// Integer bounds pass through double, so values beyond 2^53 are rounded. Very large ones,
        /// such as long.MaxValue, are written in exponent notation.
        /// </summary>
        protected double minLimit;
        protected double maxLimit;
        protected string format;
        protected byte editorType;
        protected byte viewerType;

        protected RangeEditorBase(byte editorType, byte viewerType, double minLimit, double maxLimit, string format)
        {
            this.editorType = editorType;
            this.viewerType = viewerType;
            this.minLimit = minLimit;
            this.maxLimit = maxLimit;
            this.format = format;
        }

        public unsafe override void GetEditorDesc(EDITOR_DESC* pDesc)
        {
            //границы - в языке программы, как их разбирает хост (cMain.CheckConfiguration: Double.Parse)
            SetEditorDesc(pDesc, editorType, minLimit.ToString(), maxLimit.ToString(), format, 0);
        }

        public unsafe override void GetViewerDesc(VIEWER_DESC* pDesc)
        {
            pDesc->ViewerType = viewerType;
            Tools.StrToWchar(format, pDesc->Format);
            pDesc->ItemCount = 0;
        }
    }

    //списки значений
    class MIntItems : ListEditorBase { }
    class EnumEditor : ListEditorBase { }
    class EnumEditorExt : ConfigCheckEditor { }   //флажки (элементы со значением 1): порты интерфейса CDPnn
    class Editors : ListEditorBase { }
    class ConfigListEditor : ListEditorBase { }

    //флажки (EditorType 11); без элементов - переключатель (EditorType 0)
    class ConfigCheckEditor : ListEditorBase
    {
        public unsafe override void GetEditorDesc(EDITOR_DESC* pDesc)
        {
            // Three items give type 11 with ItemCount 3. An empty list gives the switch type 0
            // with ItemCount 0.
            SetEditorDesc(pDesc, (byte)(items.Count > 0 ? 11 : 0), "0", "0", "", items.Count);
        }
    }

    //целые в границах
    class NumericEditor : RangeEditorBase
    {
        /// <summary>
        /// All integer editors use type 5 with viewer 0; only the format differs.
        /// </summary>
        public NumericEditor(long minLimit, long maxLimit) : base(5, 0, minLimit, maxLimit, "") { }
        public NumericEditor(long minLimit, long maxLimit, string format) : base(5, 0, minLimit, maxLimit, format) { }
    }
    class Range : RangeEditorBase
    {
        public Range(long minLimit, long maxLimit) : base(5, 0, minLimit, maxLimit, "") { }
    }
    class ConfigIntEditor : RangeEditorBase
    {
        public ConfigIntEditor(long minLimit, long maxLimit) : base(5, 0, minLimit, maxLimit, "") { }
    }
    class MHex : RangeEditorBase
    {
        /// <summary>
        /// Format "X" is passed to the host, while the bounds are still sent as decimal text.
        /// </summary>
        public MHex(long minLimit, long maxLimit) : base(5, 0, minLimit, maxLimit, "X") { }
    }

    //дробные в границах
    class MDouble : RangeEditorBase
    {
        public MDouble(double minLimit, double maxLimit, string format) : base(6, 1, minLimit, maxLimit, format) { }
    }
    class ConfigDoubleEditor : RangeEditorBase
    {
        public ConfigDoubleEditor(double minLimit, double maxLimit, string format) : base(6, 1, minLimit, maxLimit, format) { }
    }

    //строки с длиной в границах
    class ConfigStringEditor : RangeEditorBase
    {
        /// <summary>
        /// Here the bounds are the minimum and maximum string length, not values.
        /// </summary>
        public ConfigStringEditor(long minLength, long maxLength) : base(7, 2, minLength, maxLength, "") { }
    }

    //дата (EditorType 9, просмотр 3) в границах лет
    class DateViewer : RangeEditorBase
    {
        /// <summary>
        /// The bounds are numbers, not dates, and go out as plain number text. The viewer uses
        /// format "dd.MM.yyyy".
        /// </summary>
        public DateViewer(long minLimit, long maxLimit) : base(9, 3, minLimit, maxLimit, "dd.MM.yyyy") { }
    }
}
