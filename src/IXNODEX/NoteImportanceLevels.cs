/*
 * Ranks note importance from 0 to 100 with gaps between levels, so numeric comparison orders them.
 * Description attributes hold the display text.
 */
using System.ComponentModel;

namespace IXNODEX {
    public enum NoteImportanceLevels {
        [Description("-")]
        Invalid = 0,
        [Description("nicht mehr relevant")]
        NoLongerRelevant = 1,
        [Description("unwichtig")]
        Unimportant = 30,
        [Description("normal")]
        Normal = 50,
        [Description("wichtig")]
        Important = 80,
        [Description("Leben und Tod")]
        LifeOrDeath = 100
    }
}
