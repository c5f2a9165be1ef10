namespace ce308_TELTAVAN
{
    public class MyForm : System.Windows.Forms.Form
    {
        System.ComponentModel.Container components;
        
        public MyForm()
        {
            try
            {
            this.InitializeComponent();
            }
            catch
            {
            base.Dispose(true);
            throw;
            }
        }
        
        private void DisposeComponents()
        {
            System.ComponentModel.Container container = this.components;
            if (container != null)
            {
                container.Dispose();
            }
            return;
        }
        
        private void InitializeComponent()
        {
            System.Drawing.Size size;
            System.Windows.Forms.Padding padding;
            this.components = new System.ComponentModel.Container();
            size = new System.Drawing.Size(300, 300);
            this.Size = size;
            this.Text = "MyForm";
            padding = new System.Windows.Forms.Padding(0);
            this.Padding = padding;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            return;
        }
        
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.DisposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
            return;
        }
    }
}
