namespace GalnoNor.Language {
    using System;
    using System.Reflection;
    
    
    /// <summary>
    /// Strongly typed access to the strings in Res.resx (written in the form of a resx designer
    /// class, since no designer generator runs here).
    /// </summary>
    internal class Res {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal Res() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GalnoNor.src.Language.Res", typeof(Res).GetTypeInfo().Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static string AddSubCategory {
            get {
                return ResourceManager.GetString("AddSubCategory");
            }
        }

        internal static string AgainPassword {
            get {
                return ResourceManager.GetString("AgainPassword");
            }
        }

        internal static string AllGroups {
            get {
                return ResourceManager.GetString("AllGroups");
            }
        }

        internal static string AnnouncementAdd {
            get {
                return ResourceManager.GetString("AnnouncementAdd");
            }
        }

        internal static string AnnouncementEdit {
            get {
                return ResourceManager.GetString("AnnouncementEdit");
            }
        }

        internal static string Announcements {
            get {
                return ResourceManager.GetString("Announcements");
            }
        }

        internal static string Attention {
            get {
                return ResourceManager.GetString("Attention");
            }
        }

        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel");
            }
        }

        internal static string Categories {
            get {
                return ResourceManager.GetString("Categories");
            }
        }

        internal static string Certificated {
            get {
                return ResourceManager.GetString("Certificated");
            }
        }

        internal static string ChangePassword {
            get {
                return ResourceManager.GetString("ChangePassword");
            }
        }

        internal static string Chats {
            get {
                return ResourceManager.GetString("Chats");
            }
        }

        internal static string ContentAdded {
            get {
                return ResourceManager.GetString("ContentAdded");
            }
        }

        internal static string ContentCouldNotBeAdded {
            get {
                return ResourceManager.GetString("ContentCouldNotBeAdded");
            }
        }

        internal static string ContentCouldNotBeUpdated {
            get {
                return ResourceManager.GetString("ContentCouldNotBeUpdated");
            }
        }

        internal static string ContentUpdated {
            get {
                return ResourceManager.GetString("ContentUpdated");
            }
        }

        internal static string CurrentPassword {
            get {
                return ResourceManager.GetString("CurrentPassword");
            }
        }

        internal static string CustomerAboutPageTitle {
            get {
                return ResourceManager.GetString("CustomerAboutPageTitle");
            }
        }

        internal static string Delete {
            get {
                return ResourceManager.GetString("Delete");
            }
        }

        internal static string DeleteTheAnouncement {
            get {
                return ResourceManager.GetString("DeleteTheAnouncement");
            }
        }

        internal static string DeleteTheCategory {
            get {
                return ResourceManager.GetString("DeleteTheCategory");
            }
        }

        internal static string DeleteTheGroup {
            get {
                return ResourceManager.GetString("DeleteTheGroup");
            }
        }

        internal static string Deleting {
            get {
                return ResourceManager.GetString("Deleting");
            }
        }

        internal static string Edit {
            get {
                return ResourceManager.GetString("Edit");
            }
        }

        internal static string Email {
            get {
                return ResourceManager.GetString("Email");
            }
        }

        internal static string Error {
            get {
                return ResourceManager.GetString("Error");
            }
        }

        internal static string Everyone {
            get {
                return ResourceManager.GetString("Everyone");
            }
        }

        internal static string Exit {
            get {
                return ResourceManager.GetString("Exit");
            }
        }

        internal static string Female {
            get {
                return ResourceManager.GetString("Female");
            }
        }

        internal static string Gender {
            get {
                return ResourceManager.GetString("Gender");
            }
        }

        internal static string Group {
            get {
                return ResourceManager.GetString("Group");
            }
        }

        internal static string GroupExtra {
            get {
                return ResourceManager.GetString("GroupExtra");
            }
        }

        internal static string Groups {
            get {
                return ResourceManager.GetString("Groups");
            }
        }

        internal static string Home {
            get {
                return ResourceManager.GetString("Home");
            }
        }

        internal static string IHaveANewContent {
            get {
                return ResourceManager.GetString("IHaveANewContent");
            }
        }

        internal static string ImageCouldNotBeAdded {
            get {
                return ResourceManager.GetString("ImageCouldNotBeAdded");
            }
        }

        internal static string IReceivedARequestToBecomeANewSubscriber {
            get {
                return ResourceManager.GetString("IReceivedARequestToBecomeANewSubscriber");
            }
        }

        internal static string Level {
            get {
                return ResourceManager.GetString("Level");
            }
        }

        internal static string Male {
            get {
                return ResourceManager.GetString("Male");
            }
        }

        internal static string Management {
            get {
                return ResourceManager.GetString("Management");
            }
        }

        internal static string MemberDetail {
            get {
                return ResourceManager.GetString("MemberDetail");
            }
        }

        internal static string MemberGroups {
            get {
                return ResourceManager.GetString("MemberGroups");
            }
        }

        internal static string MemberNormal {
            get {
                return ResourceManager.GetString("MemberNormal");
            }
        }

        internal static string Members {
            get {
                return ResourceManager.GetString("Members");
            }
        }

        internal static string MemberSuperUser {
            get {
                return ResourceManager.GetString("MemberSuperUser");
            }
        }

        internal static string MemberVIP {
            get {
                return ResourceManager.GetString("MemberVIP");
            }
        }

        internal static string MemberVIPSuperUser {
            get {
                return ResourceManager.GetString("MemberVIPSuperUser");
            }
        }

        internal static string Messages {
            get {
                return ResourceManager.GetString("Messages");
            }
        }

        internal static string MyProfile {
            get {
                return ResourceManager.GetString("MyProfile");
            }
        }

        internal static string Name {
            get {
                return ResourceManager.GetString("Name");
            }
        }

        internal static string New {
            get {
                return ResourceManager.GetString("New");
            }
        }

        internal static string NewCategory {
            get {
                return ResourceManager.GetString("NewCategory");
            }
        }

        internal static string NewGroup {
            get {
                return ResourceManager.GetString("NewGroup");
            }
        }

        internal static string NewSubCategory {
            get {
                return ResourceManager.GetString("NewSubCategory");
            }
        }

        internal static string NewValue {
            get {
                return ResourceManager.GetString("NewValue");
            }
        }

        internal static string No {
            get {
                return ResourceManager.GetString("No");
            }
        }

        internal static string NoContent {
            get {
                return ResourceManager.GetString("NoContent");
            }
        }

        internal static string NoGroup {
            get {
                return ResourceManager.GetString("NoGroup");
            }
        }

        internal static string Optional {
            get {
                return ResourceManager.GetString("Optional");
            }
        }

        internal static string Password {
            get {
                return ResourceManager.GetString("Password");
            }
        }

        internal static string PasswordNotUpdate {
            get {
                return ResourceManager.GetString("PasswordNotUpdate");
            }
        }

        internal static string PasswordUpdated {
            get {
                return ResourceManager.GetString("PasswordUpdated");
            }
        }

        internal static string PeopleInGroup {
            get {
                return ResourceManager.GetString("PeopleInGroup");
            }
        }

        internal static string PersonalInformation {
            get {
                return ResourceManager.GetString("PersonalInformation");
            }
        }

        internal static string Phone {
            get {
                return ResourceManager.GetString("Phone");
            }
        }

        internal static string PhoneNotAvailable {
            get {
                return ResourceManager.GetString("PhoneNotAvailable");
            }
        }

        internal static string PhoneNumber {
            get {
                return ResourceManager.GetString("PhoneNumber");
            }
        }

        internal static string PleaseWait {
            get {
                return ResourceManager.GetString("PleaseWait");
            }
        }

        internal static string ProfilEdit {
            get {
                return ResourceManager.GetString("ProfilEdit");
            }
        }

        internal static string ProfileNotUpdated {
            get {
                return ResourceManager.GetString("ProfileNotUpdated");
            }
        }

        internal static string ProfileUpdated {
            get {
                return ResourceManager.GetString("ProfileUpdated");
            }
        }

        internal static string ProgramLicenseAgreement {
            get {
                return ResourceManager.GetString("ProgramLicenseAgreement");
            }
        }

        internal static string ProgramLicenseAgreementText {
            get {
                return ResourceManager.GetString("ProgramLicenseAgreementText");
            }
        }

        internal static string Recourses {
            get {
                return ResourceManager.GetString("Recourses");
            }
        }

        internal static string Register {
            get {
                return ResourceManager.GetString("Register");
            }
        }

        internal static string SeeWhosHere {
            get {
                return ResourceManager.GetString("SeeWhosHere");
            }
        }

        internal static string Select {
            get {
                return ResourceManager.GetString("Select");
            }
        }

        internal static string SelectCategory {
            get {
                return ResourceManager.GetString("SelectCategory");
            }
        }

        internal static string SelectGroup {
            get {
                return ResourceManager.GetString("SelectGroup");
            }
        }

        internal static string SelectImage {
            get {
                return ResourceManager.GetString("SelectImage");
            }
        }

        internal static string Send {
            get {
                return ResourceManager.GetString("Send");
            }
        }

        internal static string SignIn {
            get {
                return ResourceManager.GetString("SignIn");
            }
        }

        internal static string SignInFailed {
            get {
                return ResourceManager.GetString("SignInFailed");
            }
        }

        internal static string SocialNetWork1 {
            get {
                return ResourceManager.GetString("SocialNetWork1");
            }
        }

        internal static string SocialNetWork2 {
            get {
                return ResourceManager.GetString("SocialNetWork2");
            }
        }

        internal static string SocialNetWork3 {
            get {
                return ResourceManager.GetString("SocialNetWork3");
            }
        }

        internal static string SocialNetWork4 {
            get {
                return ResourceManager.GetString("SocialNetWork4");
            }
        }

        internal static string SocialNetWork5 {
            get {
                return ResourceManager.GetString("SocialNetWork5");
            }
        }

        internal static string SocialNetworkInformation {
            get {
                return ResourceManager.GetString("SocialNetworkInformation");
            }
        }

        internal static string SubscribedRequestSent {
            get {
                return ResourceManager.GetString("SubscribedRequestSent");
            }
        }

        internal static string SubscribeRequestCouldNotBeDelivered {
            get {
                return ResourceManager.GetString("SubscribeRequestCouldNotBeDelivered");
            }
        }

        internal static string Text {
            get {
                return ResourceManager.GetString("Text");
            }
        }

        internal static string TheCurrentPasswordIsIncorrect {
            get {
                return ResourceManager.GetString("TheCurrentPasswordIsIncorrect");
            }
        }

        internal static string Title {
            get {
                return ResourceManager.GetString("Title");
            }
        }

        internal static string TypeAMessage {
            get {
                return ResourceManager.GetString("TypeAMessage");
            }
        }

        internal static string Unspecified {
            get {
                return ResourceManager.GetString("Unspecified");
            }
        }

        internal static string WebPage {
            get {
                return ResourceManager.GetString("WebPage");
            }
        }

        internal static string WhichGroupsYouSee {
            get {
                return ResourceManager.GetString("WhichGroupsYouSee");
            }
        }

        internal static string WhoAmI {
            get {
                return ResourceManager.GetString("WhoAmI");
            }
        }

        internal static string Yes {
            get {
                return ResourceManager.GetString("Yes");
            }
        }

        internal static string YouAreBeingAskedToSubscribe {
            get {
                return ResourceManager.GetString("YouAreBeingAskedToSubscribe");
            }
        }

        internal static string YouHaveANewMessage {
            get {
                return ResourceManager.GetString("YouHaveANewMessage");
            }
        }

        internal static string YouMustFillInAllFields {
            get {
                return ResourceManager.GetString("YouMustFillInAllFields");
            }
        }
    }
}
