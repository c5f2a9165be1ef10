/*
 * Plain record for one network module: its ID, the serial number and meter type read from it, and
 * a free-text State. SNReader fills these records and writes them out row by row when saving.
 */
namespace ScanWRMNet
{
    internal class IDInfo
    {
        private string id;
        private string meterType;
        private string sn;
        private string state;
        private int index;

        /// <summary>
        /// ReadNetConfig uses this constructor with an empty SN. MeterType is left null here and in
        /// the parameterless constructor, unlike the other text fields, which start as empty
        /// strings.
        /// </summary>
        public IDInfo(string id, string sn)
        {
            this.id = id;
            this.sn = sn;
            this.state = "";
            this.index = -1;
        }

        public IDInfo()
        {
            string empty = string.Empty;
            this.id = empty;
            this.sn = empty;
            this.state = empty;
            this.index = -1;
        }

        public string MeterType
        {
            get
            {
                return this.meterType;
            }
            set
            {
                this.meterType = value;
            }
        }

        public int Index
        {
            get
            {
                return this.index;
            }
            set
            {
                this.index = value;
            }
        }

        public string ID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        public string SN
        {
            get
            {
                return this.sn;
            }
            set
            {
                this.sn = value;
            }
        }

        public string State
        {
            get
            {
                return this.state;
            }
            set
            {
                this.state = value;
            }
        }
    }
}
