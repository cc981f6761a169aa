/*
 * Sends KCP commands over an IComPort and waits for their answers, using an ASCII renderer to
 * build and parse the bytes. ExecuteKCPInternal subscribes to DataReceived, sends, then polls a
 * shared buffer until the renderer yields an answer line. ExecuteKCP adds retries for timeouts
 * only, and ExecuteKCPSafe turns any exception into a logged false. ExecuteKCPOrShowFail also
 * reports failures through IUserInteraction. ExecuteKCPAndWaitUntil resends until cmd.Answer
 * satisfies a predicate.
 */
using System;
using System.Linq;
using System.Text;
using log4net;
using System.Threading;

namespace IXNODEX.BalanceConnection.Com
{
    public class KCPCommandHandler
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(KCPCommandHandler));
        IComPort _comPort;
        IUserInteraction _userInteraction;

        IKCPCommandRenderer _kcpCommandRenderer = new KCPCommandRenderer_ASCII();

        /// <summary>
        /// With this constructor, errors from ExecuteKCPOrShowFail go to
        /// NoUserInteraction.Instance.
        /// </summary>
        public KCPCommandHandler(IComPort comPort) : this(comPort, NoUserInteraction.Instance)
        {
        }

        public KCPCommandHandler(IComPort comPort, IUserInteraction userInteraction)
        {
            _comPort = comPort;
            _userInteraction = userInteraction;
        }

        /// <summary>
        /// Returns false with a message either when execution threw or when the parsed answer is
        /// not a success; the two default messages tell these cases apart, and a caller's msg
        /// replaces both.
        /// </summary>
        public bool ExecuteKCPOrShowFail(IKCPCmd cmd, string msg = null)
        {
            var res = ExecuteKCPSafe(cmd);
            if (!res)
            {
                if (msg == null)
                    msg = "Command '" + cmd + "' failed.";
                _userInteraction.ShowError(msg);
            }
            else if (!cmd.Answer.IsSuccess)
            {
                if (msg == null)
                    msg = "Command '" + cmd + "' failed (unknown answer).";
                _userInteraction.ShowError(msg);
                return false;
            }
            return res;
        }

        /// <summary>
        /// True only means an answer was received and parsed, not that it reports success; every
        /// exception, including exhausted retries, is logged and becomes false.
        /// </summary>
        public bool ExecuteKCPSafe(IKCPCmd cmd)
        {
            return ExecuteKCPSafe(_comPort, cmd);
        }

        bool ExecuteKCPSafe(IComPort comPort, IKCPCmd cmd)
        {
            try
            {
                ExecuteKCP(comPort, cmd);
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("KCP command failed.", ex);
                return false;
            }
        }

        public AnswerType ExecuteKCPAndWaitUntilSuccess<AnswerType>(KCPCommandBase<AnswerType> cmd, double timeoutMs, double resendIntervalMs) where AnswerType : KCPCommandBase<AnswerType>.AnswerBase
        {
            return ExecuteKCPAndWaitUntil(cmd, timeoutMs, resendIntervalMs, (a) => a.IsSuccess);
        }

        /// <summary>
        /// The deadline is checked after each send, so at least one attempt runs, and exceptions
        /// from ExecuteKCP pass through. With timeoutMs 1000 and resendIntervalMs 200, an instantly
        /// answering command is sent about six times before default(AnswerType) is returned.
        /// </summary>
        public AnswerType ExecuteKCPAndWaitUntil<AnswerType>(KCPCommandBase<AnswerType> cmd, double timeoutMs, double resendIntervalMs, Func<AnswerType, bool> stopPredicate) where AnswerType : KCPCommandBase<AnswerType>.AnswerBase
        {
            DateTime stopTime = DateTime.Now.AddMilliseconds(timeoutMs);
            while (true)
            {
                ExecuteKCP(cmd);
                if (stopPredicate(cmd.Answer))
                    return cmd.Answer;
                if (DateTime.Now > stopTime)
                    return default(AnswerType);
                Thread.Sleep((int)resendIntervalMs);
            }
        }

        public void ExecuteKCP(IKCPCmd cmd)
        {
            ExecuteKCP(_comPort, cmd);
        }

        /// <summary>
        /// Makes at most MaxRetryCount + 1 attempts, and only timeouts are retried: the command is
        /// resent after sleeping RetryInterval. With MaxRetryCount 2, the timeout of the third
        /// attempt is thrown wrapped. Any other exception, including a null port, is wrapped in
        /// IXNODEXException at once. A negative MaxRetryCount makes no attempt and throws nothing.
        /// </summary>
        void ExecuteKCP(IComPort comPort, IKCPCmd cmd)
        {
            for (int tryNr = 0; tryNr <= cmd.MaxRetryCount; tryNr++)
            {
                bool hasMoreRetries = tryNr < cmd.MaxRetryCount;

                try
                {
                    ExecuteKCPInternal(comPort, cmd);
                }
                catch (IXNODEXTimeoutException ex)
                {
                    if (!hasMoreRetries)
                        throw new IXNODEXTimeoutException($"Could not execute command '{cmd}'", ex);

                    _logger.Warn(string.Format("TimeoutException executing command '{0}', wait and then retry...", cmd));
                    Thread.Sleep(cmd.RetryInterval);
                    continue;
                }
                catch (Exception ex)
                {
                    throw new IXNODEXException($"Could not execute command '{cmd}'", ex);
                }

                // Ends the loop on success; without this the command would be sent again.
                break;
            };
        }



        void ExecuteKCPInternal(IComPort comPort, IKCPCmd cmd)
        {
            if (comPort == null)
                throw new IXNODEXNotFoundException("ExecuteKCP: Comport = null");

            byte[] cmdBytes;
            try
            {
                cmdBytes = _kcpCommandRenderer.GenerateCommandBytes(cmd);
            }
            catch (Exception ex)
            {
                throw new IXNODEXException("Couldn't generate bytes.", ex);
            }

            // The DataReceived callback fills the buffer and the polling loop below reads it; both
            // hold this lock.
            var bufferLock = new Object();
            RawData buffer = null;

            var dataReceivedCallback = new DataReceivedEventHandler((port, dataBufferMaybe, data) =>
            {
                lock (bufferLock)
                {
                    // The first chunk received becomes the buffer object itself; later chunks are
                    // appended to it.
                    if (buffer == null)
                        buffer = data;
                    else
                        buffer.Append(data);
                }
                return int.MaxValue;
            });

            // Subscribing before Send captures a reply that arrives right after the bytes go out.
            comPort.DataReceived += dataReceivedCallback;

            try
            {
                var res = comPort.Send(new RawData(cmdBytes));
                if (!res.IsSuccess)
                {
                    // Both failure paths unsubscribe so the handler does not stay attached to the
                    // port.
                    comPort.DataReceived -= dataReceivedCallback;
                    throw new IXNODEXException("Couldn't send bytes (soft error).");
                }
            }
            catch (Exception ex)
            {
                comPort.DataReceived -= dataReceivedCallback;
                throw new IXNODEXException("Couldn't send bytes.", ex);
            }

            try
            {
                KCPCmdAnswerStatus answerState;
                do
                {
                    // The deadline restarts for each line, so an answer spanning several lines may
                    // take up to Timeout per line.
                    DateTime stopTime = DateTime.Now + cmd.Timeout;
                    byte[] answerLine;
                    while (true)
                    {
                        Thread.Sleep(5);
                        lock (bufferLock)
                        {
                            answerLine = _kcpCommandRenderer.ExtractAnswerOrClear(cmd, buffer);
                            if (answerLine != null)
                            {
                                break;
                            }
                        }
                        // ExecuteKCP retries this timeout by resending the whole command.
                        if (DateTime.Now > stopTime)
                            throw new IXNODEXTimeoutException("Did not receive a line for command.");
                    }

                    try
                    {
                        answerState = _kcpCommandRenderer.ReadAnswer(cmd, answerLine);
                    }
                    catch (Exception ex)
                    {
                        // Raised as IXNODEXDataException, which ExecuteKCP does not retry; the
                        // message shows the line as ASCII and through Helper.Bytes.BytesToString.
                        throw new IXNODEXDataException("Couldn't read answer: '" + Encoding.ASCII.GetString(answerLine) + "' (" + Helper.Bytes.BytesToString(answerLine, true) + ")", ex);
                    }
                } while (answerState == KCPCmdAnswerStatus.RequiresAnotherLine);
            }
            finally
            {
                // Runs after success, timeout and parse failure alike, so the callback stays
                // attached only for the duration of the call.
                comPort.DataReceived -= dataReceivedCallback;
            }
        }
    }
}
