using System;

namespace IXNODEX.BalanceConnection.Com
{
    /// <summary>
    /// Für jede Classe, die einen ComPort beinhaltet und einen ID für diese braucht (=z.B. Komponente)
    /// Gibt es nur, damit man von Balance aus nicht von BIS abhängig ist. (Statt IDataObjectHaver, IModeDiagnosisHaver sowie die Repos)
    /// </summary>
    public interface IComPortHaver
    {
        /// <summary>
        /// Die ID der Klasse
        /// </summary>
        Guid ID { get; }
        /// <summary>
        /// Der ComPort der in der Classe spezifiziert ist
        /// </summary>
        IBCComPort Port { get; }
    }
}
