/*
 * Tracks a count of pending work under a private lock. Increment and Decrement change the count,
 * and WaitForZero blocks while it is above zero, checking again after each Pulse that Decrement
 * sends.
 */
using System.Threading;

public class PendingCounter {
    private volatile int counter;

    private readonly object locker = new object();

    private readonly string name;

    public PendingCounter(string _Name)
        : this(0) {
        this.name = _Name;
    }

    public PendingCounter()
        : this((string)null) {
    }

    public PendingCounter(int _Count) {
        this.counter = _Count;
    }

    public void Increment() {
        lock (locker) {
            // Checked arithmetic makes overflow past int.MaxValue throw OverflowException instead
            // of wrapping.
            checked {
                this.counter++;
            }
        }
    }

    public void WaitForZero() {
        lock (locker) {
            while (this.counter > 0) {
                // Wait releases the lock while blocked, so Increment and Decrement can proceed.
                Monitor.Wait(this.locker);
            }
        }
    }

    public void Decrement() {
        lock (locker) {
            checked {
                this.counter--;
            }

            Monitor.Pulse(this.locker);
        }
    }

    public override string ToString() {
        int local;
        lock (this.locker) {
            local = this.counter;
        }

        return string.Format(Resources2.StringTable.GetString183(), !string.IsNullOrEmpty(this.name) ? this.name : Resources2.StringTable.GetString184(), local);
    }
}
