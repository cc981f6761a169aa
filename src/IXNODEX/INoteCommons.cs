/*
 * Read-only view of a note's date, classification, parties, subject and body, with a per-user
 * unread check and conversion to EMail.
 */
using System;

namespace IXNODEX
{
	public interface INoteCommons
	{
		DateTime Date { get; }
		NoteImportanceLevels Importance { get; }
		NoteAreas Area { get; }
		NoteTypes Type { get; }
		string FromDesc { get; }
		string ToDesc { get; }
		string CCDesc { get; }
		string Subject { get; }
		string Body { get; }
		bool BodyIsHTML { get; }

		bool IsUnreadForUser(ILoginUser user);

		EMail ToEMail();
	}
}
