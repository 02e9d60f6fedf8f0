/*
 * Times named code sections with one shared Stopwatch and shows their rolling average times as
 * on-screen text. A caller registers a tag with Add. It then brackets work with Start/End, or with
 * Resume/End when a section runs several times per frame. Update is called once per frame to fold
 * pending sums and rebuild the text, and Render draws it. Timing calls with an unregistered tag do
 * nothing.
 */
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;


using GL = Sce.PlayStation.Core.Graphics.GraphicsContext;
using Vector4 = Sce.PlayStation.Core.Vector4;


namespace Alvanix.rLib
{
	public class rPerformanceMeter : System.IDisposable
	{
		/// <summary>
		/// Keeps the last number samples for one tag in a queue. In resume mode, End adds to a
		/// running sum instead, and the next Update or Start closes that sum into a single sample.
		/// </summary>
		private class Data
		{
			public Data(string tag, int num)
			{
				this.tag = tag;
				_times = new Queue<long>(num);
				// Seeding with 0 keeps Count above zero, so GetAverageMS never divides by zero.
				// That 0 still counts in the average until newer samples push it out.
				_times.Enqueue(0);
				
				number = num;
			}
			
			
			public int MeasureTimes
			{
				get; protected set;
			}
			public string tag
			{
				get; private set;
			}
			public int number
			{
				get; private set;
			}
			
			
			public void Update()
			{
				if (_resume) {
					ResumeEnd();
				}
			}
			
			
			
			public void Start(Stopwatch stopwatch)
			{
				_start = stopwatch.ElapsedMilliseconds;
				if (_resume) {
					ResumeEnd();
				}
			}
			
			public void Resume(Stopwatch stopwatch)
			{
				_start = stopwatch.ElapsedMilliseconds;
				_resume = true;
				// Counts the Resume calls that fed the current sum; ResumeEnd copies it into
				// MeasureTimes.
				++_measureCnt;
			}
			
			
			public void End(Stopwatch stopwatch)
			{
				if (!_resume) {
					Add(stopwatch.ElapsedMilliseconds - _start);
				}
				else {
					_resumeSum += (stopwatch.ElapsedMilliseconds - _start);
				}
			}
			
			
			public float GetAverageMS()
			{
				long sum = 0;;
				
				foreach (long t in _times) {
					sum += t;
				}
				
				// Example: a queue holding 0, 2 and 4 gives 6 / 3 = 2 ms.
				return sum / (float)_times.Count;
			}
			
			private void Add(long time)
			{
				// Drops the oldest sample once the window is full, so the queue never holds more
				// than number entries.
				if (number <= _times.Count) {
					_times.Dequeue();
				}
				_times.Enqueue(time);
			}
			
			
			/// <summary>
			/// Example: three Resume/End pairs of 1, 2 and 3 ms push one sample of 6 and set
			/// MeasureTimes to 3.
			/// </summary>
			private void ResumeEnd()
			{
				Add(_resumeSum);
				_resumeSum = 0;
				MeasureTimes = _measureCnt;
				_measureCnt = 0;
				_resume = false;
			}
			
			
			private Queue<long> _times;
			
			private long  _start;
			private bool  _resume;
			private long  _resumeSum;
			private int   _measureCnt;
		}
		private List<Data>            _dataList = new List<Data>();
		private Dictionary<string, Data> _dataDic = new Dictionary<string, Data>();
		private Stopwatch _stopwatch = Stopwatch.StartNew();
		
		
		private rFontText _output;
		private rSpritePackage _sprite = new rSpritePackage(true);
		private StringBuilder _stringBd = new StringBuilder();
		
		
		public rPerformanceMeter(rFont font) : this()
		{
		}
		
		
		public rPerformanceMeter()
		{
		}
		
		
		~rPerformanceMeter()
		{
			_sprite.Dispose();
			_sprite = null;
			
			Dispose();
		}
		
		
		/// <summary>
		/// Releases only the text output; SetFont calls this to drop any previous output before
		/// creating a new one.
		/// </summary>
		public void Dispose()
		{
			if (_output != null) {
				_output.Dispose();
				_output = null;
			}
		}
		
		
		public void SetFont(rFont font, int size)
		{
			Dispose();
			_output = font.CreateFontText(false);
			
			_output.Height = size;
		}
		


		/// <summary>
		/// Because of Conditional, calls to this and the other marked methods are removed at
		/// compile time unless USE_PERFORMANCE_METER is defined where the call is compiled.
		/// </summary>
		[Conditional("USE_PERFORMANCE_METER")]
		public void Add(string tag)
		{
			if (_dataDic.ContainsKey(tag)) {
				return;
			}
			
			// A duplicate tag returns early above, so each tag maps to one Data. The immediate
			// Start/End stores a near-zero first sample next to the seeded 0.
			Data data = new Data(tag, 5);
			data.Start(_stopwatch);
			data.End(_stopwatch);
			_dataDic.Add(tag, data);
			_dataList.Add(data);
		}
		
		[Conditional("USE_PERFORMANCE_METER")]
		public void Remove(string tag)
		{
			Data data;
			if (_dataDic.TryGetValue(tag, out data)) {
				_dataDic.Remove(tag);
				_dataList.Remove(data);
			}
		}
		
		
		[Conditional("USE_PERFORMANCE_METER")]
		public void Start(string tag)
		{
			Data data;
			if (_dataDic.TryGetValue(tag, out data)) {
				data.Start(_stopwatch);
			}
		}
		
		
		[Conditional("USE_PERFORMANCE_METER")]
		public void Resume(string tag)
		{
			Data data;
			if (_dataDic.TryGetValue(tag, out data)) {
				data.Resume(_stopwatch);
			}
		}
		
		
		[Conditional("USE_PERFORMANCE_METER")]
		public void End(string tag)
		{
			Data data;
			if (_dataDic.TryGetValue(tag, out data)) {
				data.End(_stopwatch);
			}
		}
		
		
		[Conditional("USE_PERFORMANCE_METER")]
		public void Update()
		{
			_stringBd.Clear();
			
			foreach (Data data in _dataList) {
				data.Update();
				// MeasureTimes is set only when a resume sum closes, so plain Start/End sections
				// show no count.
				if (data.MeasureTimes <= 1) {
					_stringBd.AppendFormat("{0,12}: {1,3:F4}ms\n", data.tag, data.GetAverageMS());
				}
				else {
					_stringBd.AppendFormat("{0,12}: {1,3:F4}ms({2}times)\n", data.tag, data.GetAverageMS(), data.MeasureTimes);
				}
			}
			
			if (_output != null) {
				_output.Set(_stringBd.ToString(), 0, 0, 0, rColors.White, true);
			}
		}
	
		
		[Conditional("USE_PERFORMANCE_METER")]
		public void Render()
		{
			if (_output != null) {
				// Depth testing is turned off and blending on so the text draws over the scene,
				// then both are restored afterwards.
				bool test = rGraphics.I.DepthTest;
				bool blend = rGraphics.I.AlphaBlend;
				rGraphics.I.DepthTest = false;
				rGraphics.I.AlphaBlend = true;
				_output.Render();
				rGraphics.I.AlphaBlend = blend;
				rGraphics.I.DepthTest = test;
			}
		}
	}
}
