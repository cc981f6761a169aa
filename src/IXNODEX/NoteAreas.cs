/*
 * Tags notes by area, using char literals as values so that each area casts to one letter:
 * (char)NoteAreas.Client is 'C', code 67. Error is 0 because it comes first. A duplicated letter
 * would make two areas compare equal.
 */
namespace IXNODEX {      
    public enum NoteAreas {
        Error,
        Undefined = 63,
        ////////////////////////////////////////
        // Karteien
        PDBProjects = 'P',
        RekalWeb = 'R',        
        Client = 'C',
        FU = 'F',
        User = 'U',
        Equipments = 'E',
        PDBPruefOrder = 'W',
        PDBProductAssociation = 'A',            // PDB
        PDBProductIdea = 'I',                   // PDB
        PDBCheckAssociation = 'K',              // PDB
        PDBChangeOrder = 'J',                   // PDB
        PDBInspectionTypeAssociation = 'T',     // PDB
        Mail = '@',
        Work = 'Y',
        BalanceCalCertificate = 'B',
    }
}
