/// <summary>
/// Answers TimerTask's interval requests with a retry counter: the first request after construction
/// or after GetCommand resets the counter asks for 5000 ms, and every later request returns null,
/// which makes TimerTask stop.
/// </summary>
public class BackoffTimerTask : TimerTask {
        private int retryCount;

        public BackoffTimerTask(CommandBase dr) : base(dr) {
            this.retryCount = 0;
            base.AddTimestampListener(new System.EventHandler<CountChangedEventArgs>(this.OnIntervalRequested));
        }

        private void OnIntervalRequested(object obj, CountChangedEventArgs fn) {
            int num = checked(this.retryCount + 1);
            this.retryCount = num;
            if (num <= 1) {
                fn.Count(new int?(5000));
            } else {
                fn.Count(null);
            }
        }

        public void GetCommand() {
            this.retryCount = 0;
        }
}
