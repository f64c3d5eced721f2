/*
 * Static helpers let callers keep a list of any of nine model types as a plain object plus a Type,
 * and still run typed ObservableCollection operations on it by casting. A typical sequence is to
 * create the collection through the ref parameter of newObservableCollection, bind it to a
 * ListView or CarouselPage, fill it from a Response via
 * Methods.addItemForGenericClassFromResponse, and later count, add, remove or clear it. Each
 * method tests the Type by exact typeof equality, so a subclass or an unlisted type matches no
 * branch and the call changes nothing or returns its default. Every body sits in a catch that
 * discards the exception, so the object and the Type must agree or the operation is silently
 * dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GalnoNor.Core;

using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Net.Http;

namespace GalnoNor.NewControls
{
    /// <summary>
    /// Stateless dispatcher: every member is static and works only on the arguments passed in, so
    /// the same instance of items is shared between the binding helpers and the mutating helpers.
    /// </summary>
    public class SpecificForProject
    {
        /// <summary>
        /// Assigns through ref, replacing the caller's variable with a fresh empty collection of
        /// the matching element type; the previous collection is not cleared, and a control still
        /// bound to it keeps showing it until rebound. An unlisted type leaves items untouched.
        /// </summary>
        public static void newObservableCollection(ref object items, Type itemType)
        {
            try
            {
                // The branches are separate ifs rather than else-ifs, but the nine types are
                // distinct, so at most one can match.
                if (itemType == typeof(Announcement)) { items = new ObservableCollection<Announcement>(); }
                if (itemType == typeof(Category)) { items = new ObservableCollection<Category>(); }
                if (itemType == typeof(Group)) { items = new ObservableCollection<Group>(); }
                if (itemType == typeof(Member)) { items = new ObservableCollection<Member>(); }
                if (itemType == typeof(MemberGroup)) { items = new ObservableCollection<MemberGroup>(); }
                if (itemType == typeof(Recourse)) { items = new ObservableCollection<Recourse>(); }
                if (itemType == typeof(Simple_Message)) { items = new ObservableCollection<Simple_Message>(); }
                if (itemType == typeof(Chats)) { items = new ObservableCollection<Chats>(); }
                if (itemType == typeof(MemberGroupModel)) { items = new ObservableCollection<MemberGroupModel>(); }
            }
            catch { }
        }

        /// <summary>
        /// Clears the existing instance in place, so a control bound to it sees the change through
        /// the collection's own notification without rebinding. A null items or a collection of
        /// another element type throws inside the try and is ignored.
        /// </summary>
        public static void clearObservableCollection(ref object items, Type itemType)
        {
            try
            {
                if (itemType == typeof(Announcement)) { ((ObservableCollection<Announcement>)items).Clear(); }
                if (itemType == typeof(Category)) { ((ObservableCollection<Category>)items).Clear(); }
                if (itemType == typeof(Group)) { ((ObservableCollection<Group>)items).Clear(); }
                if (itemType == typeof(Member)) { ((ObservableCollection<Member>)items).Clear(); }
                if (itemType == typeof(MemberGroup)) { ((ObservableCollection<MemberGroup>)items).Clear(); }
                if (itemType == typeof(Recourse)) { ((ObservableCollection<Recourse>)items).Clear(); }
                if (itemType == typeof(Simple_Message)) { ((ObservableCollection<Simple_Message>)items).Clear(); }
                if (itemType == typeof(Chats)) { ((ObservableCollection<Chats>)items).Clear(); }
                if (itemType == typeof(MemberGroupModel)) { ((ObservableCollection<MemberGroupModel>)items).Clear(); }
            }
            catch { }
        }

        /// <summary>
        /// The cast makes sure items really is the matching collection before binding; a mismatched
        /// object throws InvalidCastException, which is swallowed, and ItemsSource keeps its
        /// previous value. A null items casts cleanly, so it sets ItemsSource to null.
        /// </summary>
        public static void setListViewItemsSourceObservableCollection(object items, Type itemType, ListView lv)
        {
            try
            {
                if (itemType == typeof(Announcement)) { lv.ItemsSource = (ObservableCollection<Announcement>)items; }
                if (itemType == typeof(Category)) { lv.ItemsSource = (ObservableCollection<Category>)items; }
                if (itemType == typeof(Group)) { lv.ItemsSource = (ObservableCollection<Group>)items; }
                if (itemType == typeof(Member)) { lv.ItemsSource = (ObservableCollection<Member>)items; }
                if (itemType == typeof(MemberGroup)) { lv.ItemsSource = (ObservableCollection<MemberGroup>)items; }
                if (itemType == typeof(Recourse)) { lv.ItemsSource = (ObservableCollection<Recourse>)items; }
                if (itemType == typeof(Simple_Message)) { lv.ItemsSource = (ObservableCollection<Simple_Message>)items; }
                if (itemType == typeof(Chats)) { lv.ItemsSource = (ObservableCollection<Chats>)items; }
                if (itemType == typeof(MemberGroupModel)) { lv.ItemsSource = (ObservableCollection<MemberGroupModel>)items; }
            }
            catch { }
        }

        /// <summary>
        /// Same dispatch as the ListView binding; the early returns change nothing in behaviour,
        /// since only one branch can match.
        /// </summary>
        public static void setCarouselPageItemsSourceObservableCollection(object items, Type itemType, CarouselPage cp)
        {
            try
            {
                if (itemType == typeof(Announcement)) { cp.ItemsSource = (ObservableCollection<Announcement>)items; return; }
                if (itemType == typeof(Category)) { cp.ItemsSource = (ObservableCollection<Category>)items; return; }
                if (itemType == typeof(Group)) { cp.ItemsSource = (ObservableCollection<Group>)items; return; }
                if (itemType == typeof(Member)) { cp.ItemsSource = (ObservableCollection<Member>)items; return; }
                if (itemType == typeof(MemberGroup)) { cp.ItemsSource = (ObservableCollection<MemberGroup>)items; return; }
                if (itemType == typeof(Recourse)) { cp.ItemsSource = (ObservableCollection<Recourse>)items; return; }
                if (itemType == typeof(Simple_Message)) { cp.ItemsSource = (ObservableCollection<Simple_Message>)items; return; }
                if (itemType == typeof(Chats)) { cp.ItemsSource = (ObservableCollection<Chats>)items; return; }
                if (itemType == typeof(MemberGroupModel)) { cp.ItemsSource = (ObservableCollection<MemberGroupModel>)items; return; }
            }
            catch { }
        }

        /// <summary>
        /// Appends to the existing collection rather than replacing it, so a refresh needs
        /// clearObservableCollection first, while paging can call this repeatedly to grow the list.
        /// Items are added one at a time, so each Add raises its own change notification to a bound
        /// control. If an exception occurs partway through, the items already added stay in place.
        /// </summary>
        public static void fillItemsObservableCollection(Response res, ref object items, Type itemType)
        {
            try
            {
                if (itemType == typeof(Announcement))
                {
                    // If the helper returns null, the foreach throws, nothing is added and the
                    // exception is swallowed by the outer catch.
                    ObservableCollection<Announcement> itemsList = Methods.addItemForGenericClassFromResponse<Announcement>(res);
                    foreach (Announcement obj in itemsList)
                    {
                        ((ObservableCollection<Announcement>)items).Add(obj);
                    }
                }

                if (itemType == typeof(Category))
                {
                    ObservableCollection<Category> itemsList = Methods.addItemForGenericClassFromResponse<Category>(res);
                    foreach (Category obj in itemsList)
                    {
                        ((ObservableCollection<Category>)items).Add(obj);
                    }
                }

                if (itemType == typeof(Group))
                {
                    ObservableCollection<Group> itemsList = Methods.addItemForGenericClassFromResponse<Group>(res);
                    foreach (Group obj in itemsList)
                    {
                        ((ObservableCollection<Group>)items).Add(obj);
                    }
                }

                if (itemType == typeof(Member))
                {
                    ObservableCollection<Member> itemsList = Methods.addItemForGenericClassFromResponse<Member>(res);
                    foreach (Member obj in itemsList)
                    {
                        ((ObservableCollection<Member>)items).Add(obj);
                    }
                }

                if (itemType == typeof(MemberGroup))
                {
                    ObservableCollection<MemberGroup> itemsList = Methods.addItemForGenericClassFromResponse<MemberGroup>(res);
                    foreach (MemberGroup obj in itemsList)
                    {
                        ((ObservableCollection<MemberGroup>)items).Add(obj);
                    }
                }

                if (itemType == typeof(Recourse))
                {
                    ObservableCollection<Recourse> itemsList = Methods.addItemForGenericClassFromResponse<Recourse>(res);
                    foreach (Recourse obj in itemsList)
                    {
                        ((ObservableCollection<Recourse>)items).Add(obj);
                    }
                }

                if (itemType == typeof(Simple_Message))
                {
                    ObservableCollection<Simple_Message> itemsList = Methods.addItemForGenericClassFromResponse<Simple_Message>(res);
                    foreach (Simple_Message obj in itemsList)
                    {
                        ((ObservableCollection<Simple_Message>)items).Add(obj);
                    }
                }

                if (itemType == typeof(Chats))
                {
                    ObservableCollection<Chats> itemsList = Methods.addItemForGenericClassFromResponse<Chats>(res);
                    foreach (Chats obj in itemsList)
                    {
                        ((ObservableCollection<Chats>)items).Add(obj);
                    }
                }

                if (itemType == typeof(MemberGroupModel))
                {
                    ObservableCollection<MemberGroupModel> itemsList = Methods.addItemForGenericClassFromResponse<MemberGroupModel>(res);
                    foreach (MemberGroupModel obj in itemsList)
                    {
                        ((ObservableCollection<MemberGroupModel>)items).Add(obj);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Handles Simple_Message only; any other type is a no-op. Each item is inserted at index
        /// 0, so the batch ends up ahead of the existing items and in reverse order. Example:
        /// existing [C] and response [A, B] give [A, C] after the first insert and [B, A, C] after
        /// the second.
        /// </summary>
        public static void reverseFillItemsObservableCollection(Response res, ref object items, Type itemType)
        {
            try
            {
                if (itemType == typeof(Simple_Message))
                {
                    ObservableCollection<Simple_Message> itemsList = Methods.addItemForGenericClassFromResponse<Simple_Message>(res);
                    foreach (Simple_Message obj in itemsList)
                    {
                        ((ObservableCollection<Simple_Message>)items).Insert(0, obj);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns the Image of an Announcement and an empty string for every other type. If item
        /// is not an Announcement, the cast throws and the empty string is returned. If Image
        /// itself is null, null is returned.
        /// </summary>
        public static string getValueForItem(object item, Type itemType)
        {
            string value = string.Empty;

            try
            {
                if (itemType == typeof(Announcement)) { value = ((Announcement)item).Image; }
            }
            catch { }

            return value;
        }

        /// <summary>
        /// Builds a two-level tree flattened into list order. Each top-level category (_Parent ==
        /// 0) is appended in response order and is followed at once by its direct children.
        /// Example: A(Id 1, Parent 0), B(Id 2, Parent 1), C(Id 3, Parent 0) gives A, "        B",
        /// C. A child that comes before its parent in the response is still placed after that
        /// parent. Categories whose parent is itself a child, or whose parent is not in the
        /// response, are never added.
        /// </summary>
        public static void fillItemsObservableCollectionForCategory(Response res, ref object items)
        {
            try
            {
                ObservableCollection<Category> itemsList = Methods.addItemForGenericClassFromResponse<Category>(res);

                foreach (Category c in itemsList)
                {
                    if (c._Parent == 0)
                    {
                        ((ObservableCollection<Category>)items).Add(c);

                        // Rescans the whole list for each top-level category, so the cost grows
                        // with parents times total items.
                        foreach (Category c2 in itemsList.Where(d => d._Parent == c._Id))
                        {
                            // Indents children with eight leading spaces for display. The change
                            // is made on the Category object itself, so the indented Name is what
                            // any later reader of that object sees.
                            c2.Name = string.Format("        {0}", c2.Name);
                            ((ObservableCollection<Category>)items).Add(c2);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns 0 for an unlisted type or when the cast fails, which a caller cannot tell apart
        /// from an empty collection.
        /// </summary>
        public static int countObservableCollection(object items, Type itemType)
        {
            int value = 0;

            try
            {
                if (itemType == typeof(Announcement)) { value = ((ObservableCollection<Announcement>)items).Count; }
                if (itemType == typeof(Category)) { value = ((ObservableCollection<Category>)items).Count; }
                if (itemType == typeof(Group)) { value = ((ObservableCollection<Group>)items).Count; }
                if (itemType == typeof(Member)) { value = ((ObservableCollection<Member>)items).Count; }
                if (itemType == typeof(MemberGroup)) { value = ((ObservableCollection<MemberGroup>)items).Count; }
                if (itemType == typeof(Recourse)) { value = ((ObservableCollection<Recourse>)items).Count; }
                if (itemType == typeof(Simple_Message)) { value = ((ObservableCollection<Simple_Message>)items).Count; }
                if (itemType == typeof(Chats)) { value = ((ObservableCollection<Chats>)items).Count; }
                if (itemType == typeof(MemberGroupModel)) { value = ((ObservableCollection<MemberGroupModel>)items).Count; }
            }
            catch { }

            return value;
        }

        /// <summary>
        /// Returns the third item from the end, at index Count - 3. For example, with Count 10 it
        /// returns index 7. With fewer than three items the index is negative, the indexer throws
        /// ArgumentOutOfRangeException, and the catch returns null, so callers must handle null.
        /// </summary>
        public static object getItemWithItemIndexFromObservableCollection(object items, Type itemType)
        {
            object item = null;

            try
            {
                if (itemType == typeof(Announcement)) { item = ((ObservableCollection<Announcement>)items)[((ObservableCollection<Announcement>)items).Count - 3]; }
                if (itemType == typeof(Category)) { item = ((ObservableCollection<Category>)items)[((ObservableCollection<Category>)items).Count - 3]; }
                if (itemType == typeof(Group)) { item = ((ObservableCollection<Group>)items)[((ObservableCollection<Group>)items).Count - 3]; }
                if (itemType == typeof(Member)) { item = ((ObservableCollection<Member>)items)[((ObservableCollection<Member>)items).Count - 3]; }
                if (itemType == typeof(MemberGroup)) { item = ((ObservableCollection<MemberGroup>)items)[((ObservableCollection<MemberGroup>)items).Count - 3]; }
                if (itemType == typeof(Recourse)) { item = ((ObservableCollection<Recourse>)items)[((ObservableCollection<Recourse>)items).Count - 3]; }
                if (itemType == typeof(Simple_Message)) { item = ((ObservableCollection<Simple_Message>)items)[((ObservableCollection<Simple_Message>)items).Count - 3]; }
                if (itemType == typeof(Chats)) { item = ((ObservableCollection<Chats>)items)[((ObservableCollection<Chats>)items).Count - 3]; }
                if (itemType == typeof(MemberGroupModel)) { item = ((ObservableCollection<MemberGroupModel>)items)[((ObservableCollection<MemberGroupModel>)items).Count - 3]; }
            }
            catch { item = null; }

            return item;
        }

        /// <summary>
        /// Removes the first element equal to item under the element type's Equals. An item that is
        /// not present makes Remove return false, which is ignored. An item of the wrong type fails
        /// its cast and the removal is skipped.
        /// </summary>
        public static void deleteItem(Object items, Object item, Type itemType)
        {
            try
            {
                if (itemType == typeof(Announcement)) { ((ObservableCollection<Announcement>)items).Remove((Announcement)item); }
                if (itemType == typeof(Category)) { ((ObservableCollection<Category>)items).Remove((Category)item); }
                if (itemType == typeof(Group)) { ((ObservableCollection<Group>)items).Remove((Group)item); }
                if (itemType == typeof(Member)) { ((ObservableCollection<Member>)items).Remove((Member)item); }
                if (itemType == typeof(MemberGroup)) { ((ObservableCollection<MemberGroup>)items).Remove((MemberGroup)item); }
                if (itemType == typeof(Recourse)) { ((ObservableCollection<Recourse>)items).Remove((Recourse)item); }
                if (itemType == typeof(Simple_Message)) { ((ObservableCollection<Simple_Message>)items).Remove((Simple_Message)item); }
                if (itemType == typeof(Chats)) { ((ObservableCollection<Chats>)items).Remove((Chats)item); }
                if (itemType == typeof(MemberGroupModel)) { ((ObservableCollection<MemberGroupModel>)items).Remove((MemberGroupModel)item); }
            }
            catch { }
        }

        /// <summary>
        /// Appends item at the end of the collection; a bound control receives an add notification.
        /// A null item casts cleanly and is added as a null entry.
        /// </summary>
        public static void insertItem(Object items, Object item, Type itemType)
        {
            try
            {
                if (itemType == typeof(Announcement)) { ((ObservableCollection<Announcement>)items).Add((Announcement)item); }
                if (itemType == typeof(Category)) { ((ObservableCollection<Category>)items).Add((Category)item); }
                if (itemType == typeof(Group)) { ((ObservableCollection<Group>)items).Add((Group)item); }
                if (itemType == typeof(Member)) { ((ObservableCollection<Member>)items).Add((Member)item); }
                if (itemType == typeof(MemberGroup)) { ((ObservableCollection<MemberGroup>)items).Add((MemberGroup)item); }
                if (itemType == typeof(Recourse)) { ((ObservableCollection<Recourse>)items).Add((Recourse)item); }
                if (itemType == typeof(Simple_Message)) { ((ObservableCollection<Simple_Message>)items).Add((Simple_Message)item); }
                if (itemType == typeof(Chats)) { ((ObservableCollection<Chats>)items).Add((Chats)item); }
                if (itemType == typeof(MemberGroupModel)) { ((ObservableCollection<MemberGroupModel>)items).Add((MemberGroupModel)item); }
            }
            catch { }
        }
    }
}
