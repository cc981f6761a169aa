/*
 * Simulates a balance by picking a random protocol interaction, generating its text and feeding it
 * to the base class's data-received path in randomly sized chunks with random pauses. OpenInternal
 * starts the loop on a new thread with no iteration limit, while RunSync runs a given number of
 * messages on the caller's thread. Both share _shouldRun and _loopCounter, which decide when Run
 * stops. Closing or disposing stops the loop; configuration, sending and checking are accepted
 * without any effect on the generated traffic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using IXNODEX.BalanceConnection.Core;
using IXNODEX.BalanceConnection.Parser;
using IXNODEX.BalanceConnection.Parser.Generator;
using IXNODEX.BalanceConnection.Parser.Protocol;
using IXNODEX.Com;

namespace IXNODEX.BalanceConnection.Com
{
	public class SimulatorPort : ComPort, ISimulatorPort
	{
		#region Instance variables and interface

		public IRandomWaiter RandomWaiter { get; set; }
		public Encoding Encoding { get; set; }

		private Thread _thread;
		private volatile bool _shouldRun;
		private int _loopCounter; // > 0 Only run <loopCounter> iterations

		private TextGenerator _generator;
		private List<TextComProtocol.Interaction> _interactions;

		#endregion

		#region Constructors / Initialization

		/// <summary>
		/// As ComPortFactory makes ports: one empty interaction (it generates nothing) until Simulate
		/// gives it a protocol
		/// </summary>
		public SimulatorPort()
			: this(new TextComProtocol.Interaction(), new TextGenerator(PatternCommons.GetProtocolVariablePatternRepository()), RawData.DefaultEncoding)
		{
		}

		/// <summary>
		/// Only one interaction
		/// </summary>
		/// <param name="interaction"></param>
		public SimulatorPort(TextComProtocol.Interaction interaction, TextGenerator textGenerator, Encoding encoding)
			: this(new List<TextComProtocol.Interaction>() { interaction }, textGenerator, encoding)
		{
		}

		/// <summary>
		/// All interactions of a protocol
		/// </summary>
		public SimulatorPort(TextComProtocol comProtocol, TextGenerator textGenerator, Encoding encoding)
			: this(comProtocol.Interactions, textGenerator, encoding)
		{
		}


		/// <summary>
		/// Create a simulator port
		/// </summary>
		/// <param name="interactions"></param>
		/// <param name="textGenerator"></param>
		/// <param name="encoding"></param>
		public SimulatorPort(IEnumerable<TextComProtocol.Interaction> interactions, TextGenerator textGenerator, Encoding encoding)
		{
			_interactions = interactions.ToList();
			_generator = textGenerator;
			RandomWaiter = new RandomWaiter();
			Encoding = encoding;
		}

		/// <summary>
		/// Simulates all interactions of a protocol from now on (the protocol of the input's device instance)
		/// </summary>
		public void Simulate(TextComProtocol comProtocol) => _interactions = comProtocol.Interactions.ToList();

		#endregion

		#region IDescribeable

		public override string Description
		{
			get { return "Simulator Port"; }
		}

		public override string DescriptionShort
		{
			get { return this.Description; }
		}

		#endregion


		#region Equality

		protected override bool EqualsPort(IComPort other)
		{
			// Only another SimulatorPort can match, because the cast turns any other port type
			// into null before the comparison.
			return this == other as SimulatorPort;
		}

		#endregion

		#region Dispose pattern

		bool _disposed = false;

		protected override void Dispose(bool disposing)
		{
			if (_disposed) return;
			try
			{
				if (disposing)
				{
					// free managed resources
					_shouldRun = false;
				}
				// free unmanaged resources
				_disposed = true;
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		#endregion


		#region Implementation of Port

		protected override void InitInternal(ComPortConfiguration configuration)
		{
			// Not needed, we generate random data
		}

		/// <summary>
		/// The returned configuration has no RS232Settings assigned; it exists only so callers
		/// receive a configuration object.
		/// </summary>
		protected override ComPortConfiguration GetConfigurationInternal()
		{
			// Use dummy RS232
			return new RS232PortConfiguration();
		}

		protected override PortState OpenInternal()
		{
			_shouldRun = true;
			// A counter of -1 means no iteration limit, so the thread keeps generating for as long
			// as _shouldRun stays true.
			_loopCounter = -1;
			_thread = new Thread(() => Run()) { IsBackground = true }; // the program ends without closing its ports
			_thread.Start();
			return PortState.OK();
		}

		protected override Result CloseInternal()
		{
			_shouldRun = false;
			return Result.Success();
		}

		protected override PortState CheckInternal()
		{
			return PortState.OK();
		}

		protected override Result SendInternal(byte[] bytes)
		{
			// Ok, take it
			return Result.Success();
		}

		/// <summary>
		/// Runs on the calling thread and returns after cnt messages; for example, cnt = 3 counts
		/// 3, 2, 1 down to 0, which ends the loop.
		/// </summary>
		public void RunSync(int cnt)
		{
			this._shouldRun = true;
			this._loopCounter = cnt;
			Run();
		}

		private void Run()
		{
			// The && binds tighter than ||, so the loop runs either while unlimited (-1) and
			// enabled, or while a positive count remains; a count of 0 always stops it.
			while (_shouldRun && _loopCounter < 0 || _loopCounter > 0)
			{ 
				var data = GenerateData();
				int idx = 0;
				while (idx < data.Length)
				{
					// Chunk sizes lie between 1 and 99, because the upper bound of Random.Next is
					// exclusive; the index can step past the end, which ends the inner loop.
					int maxSize = _random.Next(1, 100);
					var part = data.TakeRange(idx, maxSize);
					idx += maxSize;
					OnDataReceived(part);
					RandomWaiter.WaitRandom(0, 1000);
				}
				// A longer pause in the range 100 to 10000 separates whole messages, while the 0
				// to 1000 range above separates chunks of one message.
				RandomWaiter.WaitRandom(100, 10000);

				// Count down!
				if (_loopCounter > 0) _loopCounter--;
			}
		}

		private Random _random = new Random();

		private RawData GenerateData()
		{
			// With an empty interaction list, Next(0) returns 0 and the indexing throws.
			var interactions = _interactions; // Simulate may replace the list meanwhile
			var interaction = interactions[_random.Next(interactions.Count)];
			return GenerateData(interaction);
		}

		private RawData GenerateData(TextComProtocol.Interaction interaction)
		{
			// When the client starts an interaction, the device only answers it, so the simulated
			// device emits the response pattern; otherwise it emits the request it would send
			// itself.
			if (interaction.Initiator == TextComProtocol.Initiators.CLIENT)
				return new RawData(_generator.FromPattern(interaction.Response), Encoding);
			return new RawData(_generator.FromPattern(interaction.Request), Encoding);
		}

		protected override void InternalTick(long tickCnt)
		{
			// Nothing to do here
		}

		#endregion
	}
}
