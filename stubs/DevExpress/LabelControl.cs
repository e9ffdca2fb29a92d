// Stand-in for DevExpress XtraEditors (LabelControl): a label whose appearance sets its text colour.
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    public class LabelControl : Label
    {
        public LabelControl()
        {
            AutoSize = true;
            BackColor = System.Drawing.Color.Transparent;
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Appearance.Options.UseForeColor && !Appearance.ForeColor.IsEmpty)
                ForeColor = Appearance.ForeColor;
            base.OnPaint(e);
        }
    }
}
