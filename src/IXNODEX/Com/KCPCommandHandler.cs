/*
 * Sends KCP commands over an IComPort and collects their answers. Every call passes through
 * ExecuteKCP, which retries after timeouts, and then through ExecuteKCPInternal.
 * ExecuteKCPInternal renders the command to bytes, subscribes a handler that gathers incoming data
 * into one buffer, sends the bytes, and polls the renderer for answer lines until no further line
 * is needed. The Safe and OrShowFail wrappers turn exceptions into false, and the OrShowFail
 * wrapper also shows an error to the user. ExecuteKCPAndWaitUntil repeats a whole command until a
 * predicate holds or a deadline passes.
 */
using System;
using log4net;

namespace IXNODEX.Com
{
	public class KCPCommandHandler
	{
		private static readonly ILog _logger = LogManager.GetLogger(typeof(KCPCommandHandler));
		private IComPort _comPort;
		private IUserInteraction _userInteraction;

		public KCPCommandHandler(IComPort comPort)
			: this(comPort, NoUserInteraction.Instance)
		{ }

		private IKCPCommandRenderer _kcpCommandRenderer = new KCPCommandRenderer_ASCII();

		public KCPCommandHandler(IComPort comPort, IUserInteraction userInteraction)
		{
			_comPort = comPort;
			_userInteraction = userInteraction;
		}

		/// <summary>
		/// Catches exceptions, and displays them to the user.
		/// </summary>
		/// <returns></returns>
		public bool ExecuteKCPOrShowFail(IKCPCmd cmd, string msg = null)
		{
			bool success = ExecuteKCPSafe(cmd);

			if(success == false)
			{
				if(msg == null)
					msg = "Command '" + cmd + "' failed.";

				_userInteraction.ShowError(msg);
			}
			else
			{
				// The exchange finished without an exception, but Answer.IsSuccess can still be
				// false. That case also shows an error, with its own default message, and returns
				// false.
				if(cmd.Answer.IsSuccess == false)
				{
					if(msg == null)
						msg = "Command '" + cmd + "' failed (unknown answer).";
					
					_userInteraction.ShowError(msg);

					success = false;
				}
			}

			return success;
		}

		public bool ExecuteKCPSafe(IKCPCmd cmd)
		{
			return this.ExecuteKCPSafe(_comPort, cmd);
		}

		private bool ExecuteKCPSafe(IComPort comPort, IKCPCmd cmd)
		{
			try
			{
				ExecuteKCP(comPort, cmd);
				return true;
			}
			catch(Exception ex)
			{
				_logger.Error("KCP command failed.", ex);

				return false;
			}
		}

		public AnswerType ExecuteKCPAndWaitUntilSuccess<AnswerType>(KCPCommandBase<AnswerType> cmd, double timeoutMs, double resendIntervalMs)
			where AnswerType : KCPCommandBase<AnswerType>.AnswerBase
		{
			return this.ExecuteKCPAndWaitUntil(cmd,
				timeoutMs, resendIntervalMs,
				a => a.IsSuccess);
		}


		public AnswerType ExecuteKCPAndWaitUntil<AnswerType>(KCPCommandBase<AnswerType> cmd, double timeoutMs, double resendIntervalMs, Func<AnswerType, bool> stopPredicate)
			where AnswerType : KCPCommandBase<AnswerType>.AnswerBase
		{
			// The deadline is checked only after a send and the predicate, so at least one attempt
			// is made even when timeoutMs is 0. The method returns null on timeout. Exceptions
			// from ExecuteKCP are not caught here.
			DateTime maxStop = DateTime.Now.AddMilliseconds(timeoutMs);

			while(true)
			{
				this.ExecuteKCP(cmd);

				bool stopResult = stopPredicate(cmd.Answer);

				// Test answer.
				if(stopResult)
				{
					return cmd.Answer;
				}
				else if(DateTime.Now > maxStop)
				{
					return null;
				}

				// The cast truncates the interval, e.g. 250.9 ms sleeps for 250 ms.
				System.Threading.Thread.Sleep((int)resendIntervalMs);
			}
		}
		
		public void ExecuteKCP(IKCPCmd cmd)
		{
			this.ExecuteKCP(_comPort, cmd);
		}

		private void ExecuteKCP(IComPort comPort, IKCPCmd cmd)
		{
			// The loop runs MaxRetryCount + 1 times, e.g. MaxRetryCount 2 gives three attempts.
			// Only IXNODEXTimeoutException is retried; any other exception is wrapped and thrown
			// at once.
			for(int i = 0; i <= cmd.MaxRetryCount; i++)
			{
				bool doneWithRetries = (i >= cmd.MaxRetryCount);

				try
				{
					ExecuteKCPInternal(comPort, cmd);
				}
				catch(IXNODEXTimeoutException ex)
				{
					if(doneWithRetries)
						throw new IXNODEXTimeoutException(string.Format("Could not execute command '{0}'", cmd), ex);

					_logger.Warn(string.Format("TimeoutException executing command '{0}', wait and then retry...", cmd));

					System.Threading.Thread.Sleep(cmd.RetryInterval);

					continue;
				}
				catch(Exception ex)
				{
					throw new IXNODEXException(string.Format("Could not execute command '{0}'", cmd), ex);
				}

				// Reached only after an attempt that succeeded, which ends the retries.
				break;
			}
		}

		private void ExecuteKCPInternal(IComPort comPort, IKCPCmd cmd)
		{
			if(comPort == null) throw new IXNODEXNotFoundException("ExecuteKCP: Comport = null");

			byte[] cmdBytes;

			try
			{
				cmdBytes = _kcpCommandRenderer.GenerateCommandBytes(cmd);
			}
			catch(Exception ex)
			{
				throw new IXNODEXException("Couldn't generate bytes.", ex);
			}

			// The DataReceived handler and the polling loop below both touch buffer, so both take
			// bufferLock. Incoming chunks after the first are appended to it.
			object bufferLock = new object();
			RawData buffer = null;

			DataReceivedEventHandler actionOnData = delegate(IComPort port, byte[] dataBufferMaybe, RawData data)
			{
				lock(bufferLock)
				{
					if(buffer == null)
						buffer = data;
					else
						buffer.Append(data);
				}

				return int.MaxValue;
			};

			// The handler is subscribed before sending so an answer that arrives quickly is still
			// captured. Every exit path below unsubscribes it again.
			comPort.DataReceived += actionOnData;

			try
			{
				Result sendResult = comPort.Send(new RawData(cmdBytes));

				if(sendResult.IsSuccess == false)
				{
					comPort.DataReceived -= actionOnData;
					throw new IXNODEXException("Couldn't send bytes (soft error).");
				}
			}
			catch(Exception ex)
			{
				comPort.DataReceived -= actionOnData;
				throw new IXNODEXException("Couldn't send bytes.", ex);
			}

			try
			{
				KCPCmdAnswerStatus cmdStatus;

				do
				{
					// The deadline is reset for each line, so a multi-line answer may take up to
					// cmd.Timeout per line.
					DateTime stopWaiting = DateTime.Now + cmd.Timeout;

					byte[] answerBytes;
					while(true)
					{
						System.Threading.Thread.Sleep(5);

						lock(bufferLock)
						{
							// buffer is still null here if no data has arrived yet. A null result
							// means no complete answer is available, and the loop polls again
							// after 5 ms.
							answerBytes = _kcpCommandRenderer.ExtractAnswerOrClear(cmd, buffer);

							if(answerBytes != null) break;
						}
						
						if(DateTime.Now > stopWaiting)
							throw new IXNODEXTimeoutException("Did not receive a line for command.");
					}
					
					try
					{
						cmdStatus = _kcpCommandRenderer.ReadAnswer(cmd, answerBytes);
					}
					catch(Exception ex)
					{
						// The unreadable bytes go into the message both as ASCII text and through
						// Helper.Bytes.BytesToString.
						throw new IXNODEXDataException("Couldn't read answer: '" + 
							System.Text.Encoding.ASCII.GetString(answerBytes) + "' (" +
							Helper.Bytes.BytesToString(answerBytes, true) + ")", ex);
					}	
				}
				while(cmdStatus == KCPCmdAnswerStatus.RequiresAnotherLine);
			}
			finally
			{
				comPort.DataReceived -= actionOnData;
			}
		}
	}
}
