using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.GeneralFunctionLibrary.Translator;

namespace CALRIRIX.CommonControls
{
  /// <summary>Asks the user to confirm turning on one-click ladder dealing; the answer is raised once,
  /// closing the form without a choice declines.</summary>
  public class LadderConfirmForm : Form
  {
    private bool m_Answered;

    public event System.Action<bool> OnAcceptedOrDeclined;

    public LadderConfirmForm()
    {
      var words = Translator.Instance;
      FormBorderStyle = FormBorderStyle.FixedDialog;
      ControlBox = false;
      ShowInTaskbar = false;
      BackColor = Color.Black;
      ForeColor = Color.White;
      ClientSize = new Size(300, 110);
      Text = words.GetWord("LadderConfirm_Title");
      Controls.Add(new Label { Text = words.GetWord("LadderConfirm_Text"), Location = new Point(10, 10), Size = new Size(280, 55) });
      var accept = new Button { Name = "accept", Text = words.GetWord("LadderConfirm_Accept"), Location = new Point(130, 75), Size = new Size(75, 25), ForeColor = Color.Black, BackColor = Color.White };
      var decline = new Button { Name = "decline", Text = words.GetWord("LadderConfirm_Decline"), Location = new Point(215, 75), Size = new Size(75, 25), ForeColor = Color.Black, BackColor = Color.White };
      accept.Click += (s, e) => Answer(true);
      decline.Click += (s, e) => Answer(false);
      Controls.Add(accept);
      Controls.Add(decline);
      // Closing without a button counts as a decline. After a button this does nothing, since
      // Answer has already run.
      FormClosed += (s, e) => Answer(false);
    }

    private void Answer(bool accepted)
    {
      // Close below raises FormClosed, which calls Answer again; the flag keeps the event to one
      // raise.
      if (m_Answered)
        return;
      m_Answered = true;
      // The form is closed before the handler runs.
      Close();
      OnAcceptedOrDeclined?.Invoke(accepted);
    }
  }
}
