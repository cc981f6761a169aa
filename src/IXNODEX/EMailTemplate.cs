/*
 * Maps rows from the EMail_GetTemplates procedure into template objects: GetList runs the reader
 * and FromReader copies the columns of each current row into a new instance.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text;

namespace IXNODEX
{
    [Obsolete]
    public class EMailTemplate : IBaseEMailTemplate
    {
        public string Name { get; set; }
        public string CommonCode { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
        public string LanguageShort { get; set; }
        public string ReplyTo { get; set; }
        public bool IsBodyHTML { get; set; }
        public bool AppendFooter { get; set; }

        public static EMailTemplate FromReader(DbDataReader dr)
        {
            var tpl = new EMailTemplate();

            tpl.Name = HelperDatabase.GetString(true, dr, "templateName");
            tpl.Subject = HelperDatabase.GetString(true, dr, "subject");
            tpl.Message = HelperDatabase.GetString(true, dr, "body");
            // Direct casts throw InvalidCastException if languageID or isHTML holds DBNull.
            tpl.LanguageShort = (string)dr["languageID"];
            tpl.IsBodyHTML = (bool)dr["isHTML"];
            // CommonCode and ReplyTo are not read here and stay null, and the footer flag is
            // always set.
            tpl.AppendFooter = true;

            return tpl;
        }

        public static List<EMailTemplate> GetList(IDBConnection database)
        {
            List<EMailTemplate> list = new List<EMailTemplate>();

            // The using block disposes the reader even if FromReader throws, and a result with no
            // rows yields an empty list.
            using (DbDataReader dr = database.CallReader("EMail_GetTemplates"))
            {
                while (dr.Read())
                    list.Add(EMailTemplate.FromReader(dr));
            }

            return list;
        }

    }
}
