namespace IXNODEX {
    public enum ProductDataFieldQuality {
        InvalidValue = 0,  // 0 ... TInspectionType_ProductType does not match!!!  i.e. not valid
        Unset = '-',       // power -
        Unknown = 'U',          
        Missing = 'M',          
        Incomplete = 'P',       
        Incorrect = 'I',    
        DeemedIncorrect = 'D',  
        Questionable = 'Q',     // power odd
        Guess = 'G',            
        DeemedCorrect = 'C',
        Verified = 'V',         // power +
        Calculated = 'Y'        // power neutral
    }
}
