/*
 * Implements IProgressMonitor with empty methods, so every progress call sent to it is discarded.
 */
namespace ElveRo.WebCommUtils.Maintenance
{
    public class NullProgressMonitor : IProgressMonitor
    {
        public void Initialize(int totalSteps)
        {
        }

        public void Pulse()
        {
        }

        public void Pulse(string msg)
        {
        }

        public void UpdateStatus(string msg)
        {
        }
    }
}
