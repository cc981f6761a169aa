/*
 * Looks up domain users and groups through System.DirectoryServices.AccountManagement and keeps
 * the results in static fields for the life of the process. Users and Groups each run one wildcard
 * search under a shared lock. EMails turns the cached users into UserEMail records, and
 * EMailGroups resolves each cached group's members into the same record type. Name lookups and the
 * Windows-identity group check search only these cached lists. Preload reads the lists early so
 * the first real caller does not wait on the directory.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Security.Principal;
using log4net;

namespace IXNODEX.Net
{
    public static class ActiveDirectory
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ActiveDirectory));

        /// <summary>
        ///     Calls the Active Directory with a domain context.
        /// </summary>
        private static PrincipalContext Context
        {
            get
            {
                // With no domain name given, the context targets the default domain of the running
                // process, and each read of this property creates a fresh context.
                var context = new PrincipalContext(ContextType.Domain);

                return context;
            }
        }

        /// <summary>
        /// These caches are filled on first access and never cleared, and _lock guards only the
        /// Users and Groups fills.
        /// </summary>
        private static List<Principal> _users;
        private static List<GroupPrincipal> _groups;
        private static IList<UserEMail> _emails;
        private static IList<EMailGroup> _emailGroups;
        private static object _lock = new object();

        /// <summary>
        ///     Retrieves all domain users.
        /// </summary>
        public static IList<Principal> Users
        {
            get
            {
                // The lock makes concurrent first reads share a single directory search instead of
                // each running its own.
                lock (_lock)
                {
                    if (_users == null)
                    {
                        var searchPrincipal = new UserPrincipal(Context);
                        // The wildcard name turns this principal into a query-by-example filter
                        // that matches every user in the context's domain.
                        searchPrincipal.Name = "*";

                        var query = new PrincipalSearcher();
                        query.QueryFilter = searchPrincipal;

                        var allPrincipals = query.FindAll();
                        // FindAll yields Principal items, so the type test keeps the user entries
                        // while the list stays typed as Principal for BuildUserEMails.
                        var allUsers = allPrincipals.Where(p => p is UserPrincipal);
                        _users = allUsers.ToList();
                    }
                    return _users;
                }
            }
        }

        /// <summary>
        ///     Retrieves all groups.
        /// </summary>
        public static IList<GroupPrincipal> Groups
        {
            get
            {
                lock (_lock)
                {
                    if (_groups == null)
                    {
                        var searchPrincipal = new GroupPrincipal(Context);
                        searchPrincipal.Name = "*";

                        var query = new PrincipalSearcher();
                        query.QueryFilter = searchPrincipal;

                        var allPrincipals = query.FindAll();
                        var allGroups = allPrincipals.Where(p => p is GroupPrincipal).Cast<GroupPrincipal>();
                        _groups = allGroups.ToList();
                    }
                    return _groups;
                }
            }
        }

        /// <summary>
        ///     Retrieves all user-email combinations.
        /// </summary>
        public static IList<UserEMail> EMails
        {
            get
            {
                // Reading EMails loads Users first if needed, then builds the records once.
                if (_emails == null)
                    _emails = BuildUserEMails(Users);

                return _emails;
            }
        }

        public static IList<EMailGroup> EMailGroups
        {
            get
            {
                if (_emailGroups == null)
                {
                    var emailGroups = new List<EMailGroup>();
                    foreach (var groupPrincipal in Groups)
                    {
                        // A group whose members cannot be read is logged and left out, so one
                        // failing group does not stop the rest from being built.
                        try
                        {
                            var members = groupPrincipal.GetMembers();
                            var group = new EMailGroup()
                                                     {GroupName = groupPrincipal.Name, EMails = BuildUserEMails(members)};
                            emailGroups.Add(group);
                        }
                        catch (Exception ex)
                        {
                            _logger.Error("Cannot grep group members for EMailGroup " + groupPrincipal.DisplayName, ex);
                        }
                    }
                    _emailGroups = emailGroups;
                }

                return _emailGroups;
            }
        }

        public static List<UserEMail> BuildUserEMails(IEnumerable<Principal> users)
        {
            // Principals without a UserPrincipalName are dropped because the address comes from
            // it. The two Replace calls run in order on the lowercased value, so a host of the
            // first token followed by .intern is first rewritten to the second pattern and then
            // shortened by the next Replace.
            return users
                .Where(u => u.UserPrincipalName != null)
                .Select(u => new UserEMail(u.SamAccountName, u.Name, u.DisplayName)
                             {
                                 UserName = u.Name,
                                 Sid = u.Sid,
                                 // Upper-lowercase transform because in this system EMail addresses may be not especially lowercase
                                 EMail = u.UserPrincipalName.ToLower()
                                          .Replace("corpnet", "example-partner.example")
                                          .Replace("example-partner.example.intern", "example-partner.example")
                             })
                             .ToList();
        }

        /// <summary>
        /// This returns false when the identity is not a WindowsIdentity or has no user SID, and
        /// also when no group names are given. Groups are checked in the order passed, names with
        /// no matching group are skipped, and the first group holding the caller's SID returns
        /// true.
        /// </summary>
        public static bool IsInEMailGroup(IPrincipal principal, params string[] groupNames)
        {
            var windowsIdentity = principal.Identity as WindowsIdentity;
            if (windowsIdentity == null || windowsIdentity.User == null)
                return false;

            var sid = windowsIdentity.User;
            foreach (var groupName in groupNames)
            {
                var group = GetEMailGroup(groupName);
                if (group == null)
                    continue;

                // Membership is decided by comparing SIDs, not names.
                if (group.EMails.Any(e => e.Sid.SafeEquals(sid)) == false)
                    continue;

                return true;
            }
            return false;
        }

        private static EMailGroup GetEMailGroup(string groupName)
        {
            // Group names are matched case-insensitively, and if two groups share a name the first
            // in the cached order wins.
            return EMailGroups.Where(g => g.GroupName.EqualsCaseInsensitive(groupName)).FirstOrDefault();
        }

        public static UserEMail GetEMailForUser(string bearbeiterName)
        {
            // The first cached user whose name variants match wins, in the directory's return
            // order.
            return EMails.FirstOrDefault(e => e.HasUserName(bearbeiterName));
        }

        public static UserEMail GetEMail(string emailDesc)
        {
            return EMails.FirstOrDefault(e => e.HasUserName(emailDesc));
        }

        public static void Preload()
        {
            // Reading Count forces EMails, and through it Users, plus Groups to load, while
            // EMailGroups stays unloaded until first use.
            var u = EMails.Count;
            var g = Groups.Count;
        }

        /// <summary>
        /// Holds precomputed name variants so HasUserName can compare a free-text name against
        /// several forms without reparsing.
        /// </summary>
        public class UserEMail
        {
            public string SamAccountName { get; set; }
            public string UserName { get; set; }
            public string UserNameCleaned { get; set; }
            public string DisplayName { get; set; }
            public string DisplayNameCleaned { get; set; }
            public string DisplayNameRev { get; set; }
            public string DisplayNameRevCleaned { get; set; }
            public string EMail { get; set; }
            public SecurityIdentifier Sid { get; set; }

            public UserEMail(string samAccountName, string userName, string displayName)
            {
                SamAccountName = samAccountName;
                UserName = userName;
                // When the directory supplies no display name, the user name is used in its place.
                DisplayName = (displayName ?? UserName).RemoveAnyBlanks().ReplaceCI("(Example&PartnerGmbH)", "").Trim();
                if (DisplayName.Contains(","))
                {
                    // Only a display name with exactly one comma gets a reversed form. For
                    // example, "Doe,John" becomes "John Doe". With no comma or with several
                    // commas, DisplayNameRev and DisplayNameRevCleaned stay null.
                    var subs = DisplayName.Split(',');
                    if (subs.Length == 2)
                    {
                        DisplayNameRev = (subs[1].Trim() + " " + subs[0].Trim()).Trim();
                    }
                }
                UserNameCleaned = CleanName(UserName);
                DisplayNameCleaned = CleanName(DisplayName);
                DisplayNameRevCleaned = DisplayNameRev != null ? CleanName(DisplayNameRev) : null;
            }

            private string CleanName(string userName)
            {
                return Helper.Strings.Normalize(userName);
            }

            /// <summary>
            /// Raw fields are compared first, in the order account name, user name, display name
            /// and reversed name. The input is then normalized once and compared against the
            /// normalized forms, and the first match returns true.
            /// </summary>
            public bool HasUserName(string bearbeiterName)
            {
                if (SamAccountName.EqualsCaseInsensitive(bearbeiterName))
                    return true;
                if (UserName.EqualsCaseInsensitive(bearbeiterName))
                    return true;
                if (DisplayName.EqualsCaseInsensitive(bearbeiterName))
                    return true;
                if (DisplayNameRev.EqualsCaseInsensitive(bearbeiterName))
                    return true;

                var cleanedName = CleanName(bearbeiterName);
                if (UserNameCleaned.EqualsCaseInsensitive(cleanedName))
                    return true;
                if (DisplayNameCleaned.EqualsCaseInsensitive(cleanedName))
                    return true;
                if (DisplayNameRevCleaned.EqualsCaseInsensitive(cleanedName))
                    return true;

                return false;
            }

            public override string ToString()
            {
                // The result reads as a mailbox-style string, for example "jdoe <jdoe@host>".
                return UserName + " <" + EMail + ">";
            }
        }

        /// <summary>
        /// Pairs a group's Name with the records of its members that have a UserPrincipalName.
        /// </summary>
        public class EMailGroup
        {
            public string GroupName { get; set; }

            public List<UserEMail> EMails { get; set; }
        }
    }
}
