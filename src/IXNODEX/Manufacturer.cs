/*
 * Represents an equipment maker as an Address built from one multi-line string, so a plain string
 * converts implicitly into a Manufacturer. The parameterless constructor passes an empty string to
 * the string constructor. A fixed sample maker is available through a static property.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace IXNODEX
{


    /// <summary>
    /// Class for manufacturers of the equipment
    /// </summary>
    [Serializable]
    [Obsolete]
    [TypeConverter(typeof(ManufacturerConverter))]
    [XmlInclude(typeof(Address))]
    public class Manufacturer : Address
    {
        /// <summary>
        /// private constructor for objects from this class
        /// </summary>
        Manufacturer() : this("") { }

        /// <summary>
        /// constuctor with argument for objects of this class
        /// </summary>
        public Manufacturer(string address) : base(address)
        {
        }

      
        /// <summary>
        ///implicit conversion from string to object of this class
        /// </summary>
        public static implicit operator Manufacturer(string s)
        {
            return new Manufacturer(s);
        }
        public static Manufacturer IXNODEX
        {
            get
            {
                // A new instance is built on every read, so two reads never return the same
                // object. The lines of the address are separated by newline characters.
                return new Manufacturer("Sample Weighing Company\nExample Street 1\n12345 Sampletown\nDeutschland"); 
            }
        }
    }
}
