/*
 * Progress sink: Initialize takes a total step count, and Pulse reports a step.
 */
namespace ElveRo.WebCommUtils.Maintenance {
	public interface IProgressMonitor {
		void Initialize(int totalSteps);
		void Pulse();
		void Pulse(string msg);
		void UpdateStatus(string msg);
	}
}
