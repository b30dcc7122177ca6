using System;
using System.Threading;
using System.Windows.Forms;
using ElveRo.WebCommUtils.Maintenance;

namespace EasyUpdate
{
  /// <summary>
  /// Shows the install progress. The installer reports from its worker thread, so every report
  /// is posted to the UI thread through the context.
  /// </summary>
  public partial class ProgressMonitorDialog : Form, IProgressMonitor
  {
    private readonly SynchronizationContext m_context;

    public event EventHandler Aborted;

    public ProgressMonitorDialog(SynchronizationContext context)
    {
      InitializeComponent();
      m_context = context;
    }

    public void Initialize(int totalSteps)
    {
      Post(() =>
        {
          this.progressBar.Maximum = totalSteps;
          this.progressBar.Value = 0;
        });
    }

    public void Pulse()
    {
      Pulse(null);
    }

    public void Pulse(string msg)
    {
      Post(() =>
        {
          if (this.progressBar.Value < this.progressBar.Maximum)
            this.progressBar.Value++;
          if (msg != null)
            this.lblStatus.Text = msg;
        });
    }

    public void UpdateStatus(string msg)
    {
      Post(() => this.lblStatus.Text = msg);
    }

    private void Post(Action action)
    {
      m_context.Post(x =>
        {
          if (!this.IsDisposed)
            action();
        }, null);
    }

    private void btnAbort_Click(object sender, EventArgs e)
    {
      this.btnAbort.Enabled = false;
      this.lblStatus.Text = "Aborting ...";
      var handler = Aborted;
      if (handler != null)
        handler(this, EventArgs.Empty);
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      // Mono ignores Close() on a disabled form, so the owner is enabled again here.
      if (this.Owner != null)
        this.Owner.Enabled = true;
      base.OnFormClosed(e);
    }
  }
}
