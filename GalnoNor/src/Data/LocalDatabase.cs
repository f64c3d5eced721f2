using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalnoNor.Core;
using GalnoNor.Models;
using SQLite;

namespace GalnoNor.Data
{
    /// <summary>
    /// The phone's own copy of the signed-in user, the server clock, categories, groups and the
    /// profile, in LocalStorage/GalnoNor.db3. A new database starts with the anonymous user, so
    /// the app can sign in as a guest.
    /// </summary>
    public class LocalDatabase
    {
        public SQLiteConnection Connection { get; }

        public LocalDatabase()
        {
            Connection = new SQLiteConnection(Path.Combine(PCLStorage.FileSystem.Current.LocalStorage.Path, "GalnoNor.db3"));
            Connection.CreateTable<User>();
            Connection.CreateTable<ServerInfo>();
            Connection.CreateTable<Category>();
            Connection.CreateTable<Group>();
            Connection.CreateTable<Announcement>();
            Connection.CreateTable<Simple_Message>();
            Connection.CreateTable<Chats>();
            Connection.CreateTable<SocialNetwork>();
            Connection.CreateTable<About>();

            if (getUser() == null)
                addAnonimUser();
        }

        public User getUser()
        {
            return Connection.Table<User>().FirstOrDefault();
        }

        public void addUser(User user)
        {
            Connection.InsertOrReplace(user);
        }

        public void deleteUser()
        {
            Connection.DeleteAll<User>();
        }

        public void addAnonimUser()
        {
            // The password is kept as the fingerprint that sign-in sends.
            addUser(new User
            {
                GSM = "",
                Password = NewControls.Methods.getMd5(""),
                Level = 0
            });
        }

        /// <summary>
        /// Before the first sign-in there is no row; the phone clock is then taken as the server's.
        /// </summary>
        public ServerInfo getServerInfo()
        {
            return Connection.Table<ServerInfo>().FirstOrDefault() ?? new ServerInfo();
        }

        public void addServerInfo(ServerInfo serverInfo)
        {
            Connection.InsertOrReplace(serverInfo);
        }

        public List<Category> getAllCategory()
        {
            return Connection.Table<Category>().ToList();
        }

        /// <summary>
        /// Replaces every stored category with the given ones.
        /// </summary>
        public void insertAllCategory(List<Category> categories)
        {
            Connection.RunInTransaction(() =>
            {
                Connection.DeleteAll<Category>();
                Connection.InsertAll(categories);
            });
        }

        public void addCategory(Category category)
        {
            Connection.InsertOrReplace(category);
        }

        public void deleteCategory(Category category)
        {
            Connection.Delete(category);
        }

        public void deleteSubCategory(IEnumerable<Category> categories)
        {
            foreach (Category category in categories)
                Connection.Delete(category);
        }

        public List<Group> getAllGroup()
        {
            return Connection.Table<Group>().ToList();
        }

        /// <summary>
        /// Replaces every stored group with the given ones.
        /// </summary>
        public void insertAllGroup(List<Group> groups)
        {
            Connection.RunInTransaction(() =>
            {
                Connection.DeleteAll<Group>();
                Connection.InsertAll(groups);
            });
        }

        public void addAnnouncement(Announcement announcement)
        {
            Connection.InsertOrReplace(announcement);
        }

        public void addSimple_Message(Simple_Message message)
        {
            Connection.InsertOrReplace(message);
        }

        public void addChats(Chats chats)
        {
            Connection.InsertOrReplace(chats);
        }

        public void addSocialNetwork(SocialNetwork socialNetwork)
        {
            Connection.InsertOrReplace(socialNetwork);
        }

        public SocialNetwork getSocialNetwork()
        {
            return Connection.Table<SocialNetwork>().FirstOrDefault();
        }

        public void deleteSocialNetwork()
        {
            Connection.DeleteAll<SocialNetwork>();
        }

        public void addAbout(About about)
        {
            Connection.InsertOrReplace(about);
        }

        public About getAbout()
        {
            return Connection.Table<About>().FirstOrDefault();
        }

        public void deleteAbout()
        {
            Connection.DeleteAll<About>();
        }
    }
}
