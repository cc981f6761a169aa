using System;

namespace IXNODEX.BalanceConnection.Com
{
    public interface IKCPCommandRenderer
    {
        /// <summary>
        /// Erzeugt mit der IKCPCmd die enstprechenden Kommandobytes
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        byte[] GenerateCommandBytes(IKCPCmd cmd);
        /// <summary>
        /// Prüft ob die Antwort vollständig ist und die in answer übergebene Antwort wirklich für das Comando cmd ist.
        /// Es kann auch sein, dass die Antwort zu cmd verstümmelt ist. Dann wird KCPCmdAnswer.Status => Error.
        /// Prüft nicht, ob die Antwort von einem Baby - Fehlercode kommt oder von einem Balanceantwortcode
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="answer"></param>
        /// <returns></returns>
        KCPCmdAnswerStatus ReadAnswer(IKCPCmd cmd, byte[] answer);
        /// <summary>
        /// Prüft zuerst, ob eine gültige Antwort die in cmd hinterlegte KCP_Command enthalten
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="buffer">Der Buffer in dem die Antwortbytes enthalten sind</param>
        /// <returns>Die Antwortbytes wenn komplett und ohne Fehler, ansonsten den Buffer ge-löscht</returns>
        byte[] ExtractAnswerOrClear(IKCPCmd cmd, RawData buffer);
    }
}
