using System;
using System.Collections.Generic;
using System.Threading;

namespace ZALTETRA.Config
{
    unsafe public partial class ConfigParametr : IDisposable
    {
        public byte Visible = 1;
        public bool IsDLMS = false;
        public bool IsReadInGroup = true;
        public bool isTag = false;
        public bool isDoBefore = false;
        /// <summary>
        /// Four-byte buffer that Init obtains from Module1.@new and CleanUp releases; constructors
        /// fill it either by parsing a hex string in SetCommand or by copying four bytes from a
        /// pointer.
        /// </summary>
        public Byte* Command;
        /// <summary>
        /// Only the two-command constructors and SetCommand2 allocate this buffer, so it stays null
        /// for every other constructor, which is why CleanUp tests it before deleting.
        /// </summary>
        public Byte* Command2;
        /// <summary>
        /// Init resets this to -1, so any constructor that takes a read length must assign it after
        /// calling Init.
        /// </summary>
        public int ReadLength = -1;//0-NOP, -1-Default
        public int Pointpos = 1;
        public int Maxlength = 1;
        /// <summary>
        /// Only the two date constructors set this; it is not read anywhere in this class.
        /// </summary>
        public IDateParamOperation DateParamOperation;
        public int NumTable;
        public int MaxTimeLen;
        /// <summary>
        /// Init sets this to 2 for every parameter; no constructor here changes it.
        /// </summary>
        public int paramLength;

        /// <summary>
        /// Filled by AddEditor; each Init call creates a fresh empty list, so editors added before
        /// a later Init are dropped.
        /// </summary>
        List<int> EditorIDList;
        int SubGroupIndex;
        int CaptionID;
        byte ParamType;



        public event ValuesStateUpdatedHandler OnValuesStateUpdated;
        /// <summary>
        /// Unlike the other handlers this one returns data; ConfigGroup.GetToReadParam appends the
        /// returned strings and skips a null result.
        /// </summary>
        public delegate List<string> GetToReadValueHandler(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<String, IntPtr> cValueList, void *pProcessCallBack);
        public GetToReadValueHandler OnGetToRead;
        public delegate void ExecuteValueHandler(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<String, IntPtr> cValueList, void *pProcessCallBack);
        /// <summary>
        /// Each public method below forwards to one of these handlers with itself as sender; an
        /// unset handler turns the call into a no-op, so the actual read, write and pre-step logic
        /// lives in whoever assigns them.
        /// </summary>
        public ExecuteValueHandler OnSetReadData;
        public ExecuteValueHandler OnRead;
        public ExecuteValueHandler OnWrite;
        public ExecuteValueHandler OnBeforeExecute;
        public ExecuteValueHandler OnBeforeRead;

        /// <summary>
        /// Command is deleted without a null test because Init always allocates it; Command2 is
        /// deleted only when one of the two-command paths created it.
        /// </summary>
        private void CleanUp()
        {
            Module1.delete(this.Command);
            if (Command2 != null) Module1.delete(Command2);
        }

        /// <summary>
        /// Init must run before SetCommand because SetCommand writes into the Command buffer that
        /// Init allocates; SetCommand2 allocates its own buffer, so its position after the other
        /// assignments is free.
        /// </summary>
        public ConfigParametr(int CaptionID, byte ParamType, int SubGroupIndex,
            String param0, String param1,
             int pointpos, int maxlength, int maxtimeLen)
        {
            isTag = false;
            isDoBefore = false;
            Init(CaptionID, ParamType, SubGroupIndex);

            // A string with fewer than four parts or a non-hex part throws here, after Init has
            // already allocated Command.
            SetCommand(param0); ;
            Pointpos = pointpos;
            Maxlength = maxlength;
            MaxTimeLen = maxtimeLen;
            SetCommand2(param1);


        }

        /// <summary>
        /// Same as the previous constructor without the maximum time length, so MaxTimeLen keeps
        /// its default of zero.
        /// </summary>
        public ConfigParametr(int CaptionID, byte ParamType, int SubGroupIndex, String param0, String param1, int pointpos, int maxlength)
        {
            isTag = false;
            isDoBefore = false;
            Init(CaptionID, ParamType, SubGroupIndex);

            SetCommand(param0); ;
            Pointpos = pointpos;
            Maxlength = maxlength;
            SetCommand2(param1);

        }

        public ConfigParametr(int CaptionID, byte ParamType, int SubGroupIndex, String param, int pointpos, int maxlength)
        {
            isTag = false;
            isDoBefore = false;

            Init(CaptionID, ParamType, SubGroupIndex);
            SetCommand(param);
            Pointpos = pointpos;
            Maxlength = maxlength;
        }

        /// <summary>
        /// Only the command bytes are parsed; Pointpos and Maxlength keep the value 1 set by Init.
        /// </summary>
        public ConfigParametr(int CaptionID, byte ParamType, int SubGroupIndex, String command_param)
        {
            isTag = false;
            isDoBefore = false;
            Init(CaptionID, ParamType, SubGroupIndex);
            SetCommand(command_param);
        }

        public ConfigParametr(int CaptionID, byte ParamType, int SubGroupIndex, String param, IDateParamOperation datevalue)
        {
            isTag = false;
            isDoBefore = false;
            Init(CaptionID, ParamType, SubGroupIndex);
            SetCommand(param);
            DateParamOperation = datevalue;
        }

        /// <summary>
        /// Init still allocates Command, but this constructor writes nothing into it.
        /// </summary>
        public ConfigParametr(int CaptionID, byte ParamType, int SubGroupIndex, int numTable)
        {
            isTag = false;
            isDoBefore = false;
            Init(CaptionID, ParamType, SubGroupIndex);
            NumTable = numTable;
        }

        /// <summary>
        /// Pointer overloads copy exactly four bytes from each pointer, so both pointers must
        /// reference at least four readable bytes.
        /// </summary>
        public ConfigParametr(int CaptionID, byte ParamType, int SubGroupIndex,
            Byte* param0, Byte* param1,
            int pointpos, int maxlength, int maxtimeLen)
        {
            

            isTag = false;
            isDoBefore = false;
            Init(CaptionID, ParamType, SubGroupIndex);

            // Command already exists at this point because Init allocated it.
            for (int i = 0; i < 4; i++)
            {
                Command[i] = param0[i];
            }

            Pointpos = pointpos;
            Maxlength = maxlength;
            MaxTimeLen = maxtimeLen;


            // Allocated here rather than in Init, matching the null test in CleanUp.
            Command2 = Module1.@new(4);
            for (int i = 0; i < 4; i++)
            {
                Command2[i] = param1[i];
            }
            
        }

        public ConfigParametr(int CaptionID, byte ParamType, int SubGroupIndex, 
            Byte* param0, Byte* param1,
            int pointpos, int maxlength)
        {

            isTag = false;
            isDoBefore = false;
            Init(CaptionID, ParamType, SubGroupIndex);
            for (int i = 0; i < 4; i++)
            {
                Command[i] = param0[i];
            }

            Pointpos = pointpos;
            Maxlength = maxlength;

            Command2 = Module1.@new(4);
            for (int i = 0; i < 4; i++)
            {
                Command2[i] = param1[i];
            }
            
        }

        public ConfigParametr(int CaptionID, byte ParamType, int SubGroupIndex, 
            Byte* param,
            int pointpos, int maxlength)
        {
            isTag = false;
            isDoBefore = false;

            Init(CaptionID, ParamType, SubGroupIndex);
            for (int i = 0; i < 4; i++)
            {
                Command[i] = param[i];
            }
            Pointpos = pointpos;
            Maxlength = maxlength;
        }

        public ConfigParametr(int CaptionID, byte ParamType, int SubGroupIndex, Byte* command_param)
        {
            isTag = false;
            isDoBefore = false;
            Init(CaptionID, ParamType, SubGroupIndex);
            for (int i = 0; i < 4; i++)
            {
                Command[i] = command_param[i];
            }
        }

        public ConfigParametr(int CaptionID, byte ParamType, int SubGroupIndex, Byte* param, IDateParamOperation datevalue)
        {
            isTag = false;
            isDoBefore = false;
            Init(CaptionID, ParamType, SubGroupIndex);
            for (int i = 0; i < 4; i++)
            {
                Command[i] = param[i];
            }
            DateParamOperation = datevalue;
        }


        /// <summary>
        /// ReadLength is assigned after Init because Init would otherwise overwrite it with -1.
        /// </summary>
        public ConfigParametr(int CaptionID, byte ParamType, int SubGroupIndex, Byte* param, int ReadLength)
        {
            isTag = false;
            isDoBefore = false;
            Init(CaptionID, ParamType, SubGroupIndex);
            for (int i = 0; i < 4; i++)
            {
                Command[i] = param[i];
            }
            this.ReadLength = ReadLength;
        }

        /// <summary>
        /// When IsCommandID rejects the string it is kept as a name and the integer is stored as an
        /// index instead, so Command is left unfilled and ReadLength stays -1.
        /// </summary>
        public ConfigParametr(int CaptionID, byte ParamType, int SubGroupIndex, String param, int ReadLength)
        {
            isTag = false;
            isDoBefore = false;
            Init(CaptionID, ParamType, SubGroupIndex);
            if (!IsCommandID(param))
            {
                //ce308: имя параметра и его индекс
                paramName = param;
                paramIndex0 = ReadLength;
                return;
            }
            // Reached only for a string IsCommandID accepts; it is parsed as hex bytes and the
            // integer becomes the read length.
            SetCommand(param);
            this.ReadLength = ReadLength;
        }

        public ConfigParametr(int CaptionID, byte ParamType, int SubGroupIndex)
        {
            isTag = false;
            isDoBefore = false;
            Init(CaptionID, ParamType, SubGroupIndex);
        }
        /// <summary>
        /// Resets the parameter through the three-argument Init and then parses the string into the
        /// new Command buffer.
        /// </summary>
        public void Init(int CaptionID, byte ParamType, int SubGroupIndex, String param)
        {
            Init(CaptionID, ParamType, SubGroupIndex);
            SetCommand(param);
        }

        /// <summary>
        /// Resets through the three-argument Init and then copies four bytes from the pointer.
        /// </summary>
        public void Init(int CaptionID, byte ParamType, int SubGroupIndex, Byte* param)
        {
            Init(CaptionID, ParamType, SubGroupIndex);
            for (int i = 0; i < 4; i++)
            {
                Command[i] = param[i];
            }
        }

        /// <summary>
        /// Restores every default the constructors rely on, including IsReadInGroup true,
        /// ReadLength -1 and Pointpos and Maxlength 1; isDoBefore is not touched here.
        /// </summary>
        public void Init(int CaptionID, byte ParamType, int SubGroupIndex)
        {
            Visible = 1;
            IsDLMS = false;
            this.CaptionID = CaptionID;
            this.ParamType = ParamType;
            this.SubGroupIndex = SubGroupIndex;
            EditorIDList = new List<int>();
            // Each call replaces Command with a new buffer from Module1.@new.
            Command = Module1.@new(4);

            isTag = false;
            IsReadInGroup = true;
            ReadLength = -1;
            Pointpos = 1;
            Maxlength = 1;
            paramLength = 2;
        }

        /// <summary>
        /// Writes the sub-group index into the caller's int; the pointer must be valid.
        /// </summary>
        public void GetParameterSubGroupIndex(int* pSubGroupIndex)
        {
            *pSubGroupIndex = SubGroupIndex;
        }

        public void AddEditor(int EditorId)
        {
            EditorIDList.Add(EditorId);
        }
        public void GetParameterDesc(PARAMETER_DESC *pDesc)
        {
            pDesc->CaptionID = CaptionID;
            pDesc->ParamType = ParamType;
        }

        /// <summary>
        /// Same as GetParameterDesc but also copies the Visible byte for the 40-style descriptor.
        /// </summary>
        public void GetParameterDesc40(PARAMETER_DESC40 *pDesc)
        {
            pDesc->CaptionID = CaptionID;
            pDesc->ParamType = ParamType;
            pDesc->Visible = Visible;
        }


        /// <summary>
        /// ConfigGroup.ExecuteValue and ExecuteValue40 call this when Action is 0.
        /// </summary>
        public void ReadValue(SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<String, IntPtr> cValueList, void *pProcessCallBack)
        {
            if (OnRead != null)
                OnRead(this, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack);
        }

        /// <summary>
        /// ConfigGroup calls this for any nonzero Action.
        /// </summary>
        public void WriteValue(SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<String, IntPtr> cValueList, void *pProcessCallBack)
        {
            if (OnWrite != null)
                OnWrite(this, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack);
        }

        /// <summary>
        /// Invoked from ConfigGroup.BeforExecuteValue on the write path; it raises OnBeforeExecute.
        /// </summary>
        public void BeforWriteValue(SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<String, IntPtr> cValueList, void *pProcessCallBack)
        {
            if (OnBeforeExecute != null)
                OnBeforeExecute(this, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack);
        }

        public void BeforReadValue(SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<String, IntPtr> cValueList, void *pProcessCallBack)
        {
            if (OnBeforeRead != null)
                OnBeforeRead(this, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack);
        }


        public void ValuesStateUpdated(int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, REFRESH_VIEW* pView)
        {
            if (OnValuesStateUpdated != null)
                OnValuesStateUpdated(this, ConfigID, GroupID, ParameterID, cValueList, pView);
        }



        /// <summary>
        /// Returns null when no handler is set; the group caller treats null as nothing to add.
        /// </summary>
        public List<string> GetToRead(SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<String, IntPtr> cValueList, void *pProcessCallBack)
        {
            if (OnGetToRead != null)
                return OnGetToRead(this, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack);
            return null;
        }
        public void SetReadData(SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<String, IntPtr> cValueList, void* pProcessCallBack)
        {
            if (OnSetReadData != null)
                OnSetReadData(this, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack);
        }

        /// <summary>
        /// Splits on '.' or ',' and parses the first four parts as hex, keeping each as a byte; for
        /// example "1F.2,A0,FF" gives 0x1F, 0x02, 0xA0, 0xFF. Extra parts are ignored, while fewer
        /// than four throws IndexOutOfRangeException and a non-hex part throws FormatException.
        /// </summary>
        void SetCommand2(String param)
        {
            Command2 = Module1.@new(4);
            string[] s = param.Split('.', ',');

            for (int i = 0; i < 4; i++)
            {
                Command2[i] = (Byte)int.Parse(s[i], System.Globalization.NumberStyles.HexNumber);
            }
        }

        void SetCommand(Byte* param)
        {
            for (int i = 0; i < 4; i++)
            {
                Command[i] = param[i];
            }
        }
        /// <summary>
        /// Same parsing as SetCommand2, but it writes into the existing Command buffer, so Init
        /// must already have run.
        /// </summary>
        void SetCommand(String param)
        {

            string[] s = param.Split('.', ',');

            for (int i = 0; i < 4; i++)
            {
                Command[i] = (Byte)int.Parse(s[i], System.Globalization.NumberStyles.HexNumber);
            }
        }

        /// <summary>
        /// Native buffers are freed only when disposing is true, that is, through the public
        /// Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                CleanUp();
        }

        /// <summary>
        /// Frees both command buffers once; the object should not be used afterwards because
        /// Command then refers to released memory.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    unsafe partial class ConfigGroup
    {

        /// <summary>
        /// Copied into GROUP_DESC40 by GetGroupDesc40; both constructors set it to true.
        /// </summary>
        public bool Visible;
        public bool isStopByGroup;
        public bool isReadGroup;
        /// <summary>
        /// When true, BeforExecuteValue runs the before-write handler for only the first matched
        /// parameter and just flags the rest.
        /// </summary>
        public bool isOneBefore;



        /// <summary>
        /// A parameter's position in this list is its ParameterID; every loop below passes the
        /// index i both to IsKeyValueContane and to the parameter's handlers.
        /// </summary>
        List<ConfigParametr> ParametrList;
        /// <summary>
        /// Holds value caption IDs added by AddValue; only its count is reported, in the group
        /// descriptors.
        /// </summary>
        List<int> ValuesList;
        int CaptionID;

        public ConfigGroup(int CaptionID)
        {
            Init(CaptionID);
        }
        /// <summary>
        /// Creates no lists, so Init must be called before AddParametr, AddValue or any descriptor
        /// call.
        /// </summary>
        public ConfigGroup()
        {
            Visible = true;
        }

        public void Init(int CaptionID)
        {
            ParametrList = new List<ConfigParametr>();
            ValuesList = new List<int>();
            this.CaptionID = CaptionID;
            Visible = true;
            isOneBefore = false;
            isStopByGroup = false;
            isReadGroup = false;
        }


        /// <summary>
        /// ParameterID is looked up through GetParametr and the result is written to the caller's
        /// pointer.
        /// </summary>
        public void GetParameterSubGroupIndex(int ParameterID, int* pSubGroupIndex)
        {
            (GetParametr(ParameterID)).GetParameterSubGroupIndex(pSubGroupIndex);
        }

        /// <summary>
        /// Reports the caption and how many parameters and values have been added so far.
        /// </summary>
        public void GetGroupDesc(GROUP_DESC *pDesc)
        {
            pDesc->CaptionID = CaptionID;
            pDesc->ParameterCount = ParametrList.Count;
            pDesc->ValueCount = ValuesList.Count;
        }

        public void GetParameterDesc(int ParameterID, PARAMETER_DESC *pDesc)
        {
            (GetParametr(ParameterID)).GetParameterDesc(pDesc);
        }

        public void GetValueEditor(int ParameterID, int ValueID, int *pEditorID)
        {
            (GetParametr(ParameterID)).GetValueEditor(ValueID, pEditorID);
        }

        public void GetGroupDesc40(GROUP_DESC40 *pDesc)
        {
            pDesc->CaptionID = CaptionID;
            pDesc->ParameterCount = ParametrList.Count;
            pDesc->ValueCount = ValuesList.Count;
            pDesc->Visible = Visible;
        }


        public void GetParameterDesc40(int ParameterID, PARAMETER_DESC40 *pDesc)
        {
            (GetParametr(ParameterID)).GetParameterDesc40(pDesc);
        }

        public void AddParametr(ConfigParametr parametr)
        {
            ParametrList.Add(parametr);
        }

        public void AddValue(int ValueCaptionID)
        {
            ValuesList.Add(ValueCaptionID);
        }

        /// <summary>
        /// Two passes: the first clears isDoBefore on every parameter matched by any key, and the
        /// second runs the pre-step. Unlike ExecuteValue the inner loop has no break, so the
        /// handler runs once for each matching key. With isOneBefore set and keys matching
        /// parameters 0 and 2, only parameter 0 calls BeforWriteValue, while both end with
        /// isDoBefore true.
        /// </summary>
        public virtual void BeforExecuteValue(SESSION Session, byte Action, int ConfigID, int GroupID,
                    Dictionary<String, IntPtr> cValueList, void *pProcessCallBack)
        {
            int i;
            for (int j = 0; j < ParametrList.Count; j++)
                foreach (KeyValuePair<string, IntPtr> kvp in cValueList)
                    if (ConfigSection.IsKeyValueContane(kvp.Key, ConfigID, GroupID, j, -1))
                        GetParametr(j).isDoBefore = false;

            bool IsBeforDO = false;
            for (i = 0; i < ParametrList.Count; i++)
                foreach (KeyValuePair<string, IntPtr> kvp in cValueList)
                    if (ConfigSection.IsKeyValueContane(kvp.Key, ConfigID, GroupID, i, -1))
                        if (Action == 1)
                        {
                            // Once one handler has run, later matches are only flagged so callers
                            // can still tell they were selected.
                            if (isOneBefore && IsBeforDO)
                            {
                                GetParametr(i).isDoBefore = true;
                                continue;
                            }
                            GetParametr(i).BeforWriteValue(Session, ConfigID, GroupID, i, cValueList, pProcessCallBack);
                            IsBeforDO = true;
                            GetParametr(i).isDoBefore = true;
                        }
                        else
                        {
                            GetParametr(i).BeforReadValue(Session, ConfigID, GroupID, i, cValueList, pProcessCallBack);
                        }
        }

        /// <summary>
        /// Gathers the strings each selected parameter's GetToRead returns, in parameter order. The
        /// break after the first matching key means each parameter is queried at most once, and
        /// DoEvents keeps the Windows Forms message loop running between parameters.
        /// </summary>
        public  List<string> GetToReadParam(SESSION Session, byte Action, int ConfigID, int GroupID,
                    Dictionary<String, IntPtr> cValueList, void *pProcessCallBack, bool *IsOpenSes)
        {
            List<string> res = new List<string>();
            for (int i = 0; i < ParametrList.Count; i++)
            {
                foreach (KeyValuePair<string, IntPtr> kvp in cValueList)
                    if (ConfigSection.IsKeyValueContane(kvp.Key, ConfigID, GroupID, i, -1))
                    {
                        System.Windows.Forms.Application.DoEvents();
                        List<string> l = GetParametr(i).GetToRead(Session, ConfigID, GroupID, i, cValueList, pProcessCallBack);
                        if (l != null)
                            res.AddRange(l);
                        break;
                    }
            }
            return res;
        }
        /// <summary>
        /// Calls SetReadData for each selected parameter; there is no break, so a parameter matched
        /// by several keys is called once per key.
        /// </summary>
        public  void SetToReadParam(SESSION Session, byte Action, int ConfigID, int GroupID,
            Dictionary<String, IntPtr> cValueList, void *pProcessCallBack, bool *IsOpenSes)
        {
            for (int i = 0; i < ParametrList.Count; i++)
            {
                foreach (KeyValuePair<string, IntPtr> kvp in cValueList)
                    if (ConfigSection.IsKeyValueContane(kvp.Key, ConfigID, GroupID, i, -1))
                    {
                        System.Windows.Forms.Application.DoEvents();
                        GetParametr(i).SetReadData(Session, ConfigID, GroupID, i, cValueList, pProcessCallBack);
                    }
            }
        }

        /// <summary>
        /// For each parameter matched by any key this reads when Action is 0 and writes for any
        /// other value, then breaks so the parameter is handled once. DoEvents and the 2 ms sleep
        /// give the UI a turn before each parameter.
        /// </summary>
        public virtual void ExecuteValue(SESSION Session, byte Action, int ConfigID, int GroupID,
                    Dictionary<String, IntPtr> cValueList, void *pProcessCallBack, bool *IsOpenSes)
        {
            int i;
            for (i = 0; i < ParametrList.Count; i++)
                foreach (KeyValuePair<string, IntPtr> kvp in cValueList)
                    if (ConfigSection.IsKeyValueContane(kvp.Key, ConfigID, GroupID, i, -1))
                    {
                        System.Windows.Forms.Application.DoEvents();
                        Thread.Sleep(2);
                        if (Action == 0)
                            GetParametr(i).ReadValue(Session, ConfigID, GroupID, i, cValueList, pProcessCallBack);
                        else
                            GetParametr(i).WriteValue(Session, ConfigID, GroupID, i, cValueList, pProcessCallBack);
                        break;
                    }
        }

        /// <summary>
        /// Same selection as ExecuteValue, but on a read it also raises the parameter's state
        /// update and sets pView-&gt;Refresh, so pView must be valid whenever Action is 0.
        /// </summary>
        public virtual void ExecuteValue40(SESSION Session, byte Action, int ConfigID, int GroupID,
                    Dictionary<String, IntPtr> cValueList, void *pProcessCallBack, REFRESH_VIEW *pView, bool *IsOpenSes)
        {
            int i;
            for (i = 0; i < ParametrList.Count; i++)
                foreach (KeyValuePair<string, IntPtr> kvp in cValueList)
                    if (ConfigSection.IsKeyValueContane(kvp.Key, ConfigID, GroupID, i, -1))
                    {
                        System.Windows.Forms.Application.DoEvents();
                        Thread.Sleep(2);
                        if (Action == 0)
                        {
                            GetParametr(i).ReadValue(Session, ConfigID, GroupID, i, cValueList, pProcessCallBack);
                            GetParametr(i).ValuesStateUpdated(ConfigID, GroupID, i, cValueList, pView);
                            pView->Refresh = true;
                        }
                        else
                            GetParametr(i).WriteValue(Session, ConfigID, GroupID, i, cValueList, pProcessCallBack);
                        break;
                    }
        }

        /// <summary>
        /// Raises the state update for each selected parameter once per matching key, since the
        /// inner loop has no break.
        /// </summary>
        public virtual void ValuesStateUpdated(int ConfigID, int GroupID, Dictionary<string, IntPtr> cValueList, REFRESH_VIEW *pView)
        {
            int i;
            for (i = 0; i < ParametrList.Count; i++)
                foreach (KeyValuePair<string, IntPtr> kvp in cValueList)
                    if (ConfigSection.IsKeyValueContane(kvp.Key, ConfigID, GroupID, i, -1))
                    {
                        GetParametr(i).ValuesStateUpdated(ConfigID, GroupID, i, cValueList, pView);
                    }
        }
    }
}
