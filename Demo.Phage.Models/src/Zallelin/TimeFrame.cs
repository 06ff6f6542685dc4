/*
 * Describes a time window and reports how far the engine's current frame lies into it, with global
 * time taken as FrameIndex divided by 60. Each new window stores its end in the static LastTime,
 * so windows built from an end time alone chain back to back in construction order.
 */
namespace Zallelin
{
    public class TimeFrame
    {
        public static double LastTime;

        private double _startTime;
        private double _endTime;

        public TimeFrame(double endTime) : 
            this(LastTime, endTime) { }

        public TimeFrame(double startTime, double endTime)
        {
            _startTime = startTime;
            _endTime = endTime;

            LastTime = endTime;
        }

        public double StartTime
        {
            get { return _startTime; }
        }

        public double EndTime
        {
            get { return _endTime; }
        }

        public double Duration
        {
            get { return _endTime - _startTime; }
        }

        public double GlobalTime
        {
            get { return Tool.DemoEngine.Engine.Instance.FrameIndex / 60.0; }
        }

        public double LocalTime
        {
            get { return GlobalTime - StartTime; }
        }

        public double Lerp
        {
            // The value is 0 at StartTime and 1 at EndTime, but it is not clamped, and a zero
            // Duration gives infinity or NaN.
            get { return LocalTime / Duration; }
        }
    }
}
