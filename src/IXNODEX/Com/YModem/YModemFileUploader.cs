/*
 * Uploads a byte array to a device over a ComPort using YModem: a header packet with the name and
 * size, numbered data blocks, an EOT byte and an end packet. After each packet the calling thread
 * polls a volatile status that the port's receive callback sets to ACK or NAK, for at most
 * AnswerTimeout; with no answer the upload fails. The constructor attaches that callback and
 * Dispose detaches it.
 */
using System;
using System.IO;
using System.Threading;

namespace IXNODEX.Com.YModem
{
    public class YModemFileUploader : IDisposable
    {
        private ComPort _comPort;
        /// <summary>
        /// Written on the receive thread and read by the polling loop, so volatile keeps the loop
        /// seeing each update.
        /// </summary>
        private volatile YModemStatus _packageAcknowledged;
        private bool _disposed = false;
        private static readonly TimeSpan AnswerTimeout = TimeSpan.FromSeconds(10);

        public YModemFileUploader(ComPort comPort)
        {
            _comPort = comPort;
            _comPort.DataReceived += _comPort_DataReceived;
        }


        ~YModemFileUploader()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            // The port is touched only when disposing, since in the finalizer path other managed
            // objects may already be finalized.
            if (disposing)
            {
                // Free any other managed objects here.
                if (_comPort != null)
                    _comPort.DataReceived -= _comPort_DataReceived;
            }

            _disposed = true;
        }

        private int _comPort_DataReceived(IComPort port, Byte[] dataBuffer, RawData newData)
        {
            // NAK is tested first, so a chunk holding both bytes counts as a rejection; other
            // bytes leave the status as it was.
            if (newData.ContainsAny(YModemConstants.NAK))
                _packageAcknowledged = YModemStatus.NAK;
            else if (newData.ContainsAny(YModemConstants.ACK))
                _packageAcknowledged = YModemStatus.ACK;

            return dataBuffer.Length;
        }

        public void UploadBinaryFile(FileInfo file)
        {
            Byte[] bytes = File.ReadAllBytes(file.FullName);
            UploadBinaryFile(bytes, file.Name);
        }

        private void UploadBinaryFile(Byte[] bytes, String fileName)
        {
            _comPort.Clear();
            YModemStartPacket startPacket =
                new YModemStartPacket(fileName, bytes.Length);
            SendPacketAndWaitForAnswer(startPacket);
            using (MemoryStream ms = new MemoryStream(bytes))
            {
                using (BinaryReader br = new BinaryReader(ms))
                {
                    // Numbering starts at 1 because YModem gives block 0 to the header.
                    UInt16 packetNr = 1;
                    while (ms.Position != ms.Length)
                    {
                        YModemDataPacket dataPacket =
                            new YModemDataPacket(packetNr, br.ReadBytes(YModemDataPacket.MaxLength));
                        packetNr++;
                        SendPacketAndWaitForAnswer(dataPacket);
                    }
                }
            }

            Byte[] firstEndOfTransmissionByte = { YModemConstants.EndOfTransmission };
            // No answer is awaited for this lone EOT byte; only the end packet's answer is
            // awaited.
            _comPort.Send(firstEndOfTransmissionByte);
            YModemEndPacket endPacket =
                new YModemEndPacket();
            SendPacketAndWaitForAnswer(endPacket);
        }

        private void SendPacketAndWaitForAnswer(YModemPacketBase packet)
        {
            // Reset before sending, so an answer to the previous packet is not taken for this one
            // and a fast reply is not overwritten.
            _packageAcknowledged = YModemStatus.WAIT;
            _comPort.Send(packet.GetFinalPacketBytes());
            YModemStatus status = WaitForAnswer();
            if (status == YModemStatus.ACK)
                return;

            if (status == YModemStatus.NAK)
            {
                // CANCEL current packet sending process.
                Byte[] cancelCommand = { YModemConstants.CANCEL };
                _comPort.Send(cancelCommand);

                throw new IXNODEXException("Sending file failed.");
            }

            throw new IXNODEXArgumentException("Unknown answer: " + status);
        }

        private YModemStatus WaitForAnswer()
        {
            var waited = System.Diagnostics.Stopwatch.StartNew();
            while (_packageAcknowledged == YModemStatus.WAIT && waited.Elapsed < AnswerTimeout)
                Thread.Sleep(10);
            return _packageAcknowledged;
        }
    }
}
