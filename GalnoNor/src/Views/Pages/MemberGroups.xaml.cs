/*
 * Shows one member's group memberships as a list of switches and writes the chosen set back to the
 * server. The constructor starts an unawaited load that fetches all visible groups, then the
 * member's current memberships, and builds one switch per group, turned on where a membership
 * points at that group. The groups collection also acts as the send gate: when it is null, the
 * page shows a no-group label and the save handler sends nothing. Saving deletes every membership
 * of the member first and then posts one record per switch left on, so the switches replace the
 * stored set.
 */
using GalnoNor.Language;
using GalnoNor.NewControls;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalnoNor.Core;
using GalnoNor.Views.Controls.Labels;
using GalnoNor.Views.Controls.Switchs;
using System.Collections.ObjectModel;

namespace GalnoNor.Views.Pages
{
    using Methods = GalnoNor.NewControls.Methods;
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemberGroups : ContentPage
    {
        private Boolean IsMemberGroups;
        /// <summary>
        /// Stays null when the member has no memberships, and memberInGroup then reports false for
        /// every group.
        /// </summary>
        private ObservableCollection<MemberGroup> memberGroups;
        /// <summary>
        /// Null until the group load returns at least one row; while null, the page shows the
        /// no-group label and the save handler skips all requests.
        /// </summary>
        private ObservableCollection<Group> groups;
        /// <summary>
        /// Keyed by group _Id and filled while the switches are laid out, so the save handler reads
        /// each on-screen switch's current IsToggled through it.
        /// </summary>
        private Dictionary<Int32, Switch> switchList;
        private FirstLetterColorfulLabel memberNamelabel;
        private FirstLetterColorfulLabel selectGrouplabel;
        private FirstLetterColorfulLabel noGrouplabel;
        /// <summary>
        /// Set once in the constructor; its _Id goes into every request filter and every new
        /// membership record.
        /// </summary>
        private Member member;

        public MemberGroups(Member member)
        {
            InitializeComponent();

            try
            {
                this.setPagePadding();
                this.member = member;
                // Cleared at the end of getMemberGroupsAsync, whichever way the load ends.
                this.IsBusy = true;
                loadingGridControl1.ParentContentPage = this;
                loadingGridControl1.ActivityIndicatorText = Res.PleaseWait;

                // Not awaited, so the constructor returns at the load's first await and the page
                // appears before any groups are known. Errors after that point are handled inside
                // the method, not by the catch here.
                getMemberGroupsAsync(member);  
            }
            catch
            { 
            }
        }

        private async void getMemberGroupsAsync(Member member)
        {
            try
            {
                // Groups are fetched before memberships, and both are needed before any switch
                // gets its starting state. A response with zero AffectedRows leaves groups null,
                // which later selects the no-group label.
                Response answer = await App.Postman().sendPackage(getGroups());
                if (Methods.IsNotResponseNullOrContainerNull(answer))
                    if (answer.AffectedRows > 0)
                        groups = Methods.addItemForGenericClassFromResponse<Group>(answer);

                Response answer1 = await App.Postman().sendPackage(getMemberGroups(member));
                if (Methods.IsNotResponseNullOrContainerNull(answer1))
                {
                    if (answer1.AffectedRows > 0)
                        memberGroups = Methods.addItemForGenericClassFromResponse<MemberGroup>(answer1);
                }
                // Without the member's groups every switch would start off, and a send would take
                // the member out of them all, so the page goes on as if there were no groups.
                else
                    groups = null;

                memberNamelabel = new FirstLetterColorfulLabel(member.Name);
                memberNamelabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
                memberNamelabel.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
                // grid1 rows: 0 holds the member name, 1 the prompt, and 2 either the switch grid
                // or the no-group label.
                grid1.Children.Add(memberNamelabel, 0, 0);

                selectGrouplabel = new FirstLetterColorfulLabel(Res.SelectGroup);
                selectGrouplabel.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                selectGrouplabel.HorizontalOptions = LayoutOptions.Center;
                grid1.Children.Add(selectGrouplabel, 0, 1);

                if (groups != null)
                {
                    // Each group gets its own auto-height row, with the label in the left half and
                    // the switch in the right; with three groups, row ends at 3.
                    short row = 0;
                    Grid grid = new Grid();
                    grid.Margin = new Thickness(0, 10);
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    switchList = new Dictionary<int, Switch>();
                    foreach (Group item in groups)
                    {
                        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                        FirstLetterColorfulLabel label = new FirstLetterColorfulLabel(item.Name + " " + Res.GroupExtra);
                        label.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                        grid.Children.Add(label, 0, row);

                        var valvolioSwitch = new ValvolioSwitch();
                        valvolioSwitch.HorizontalOptions = LayoutOptions.EndAndExpand;
                        valvolioSwitch.IsToggled = memberInGroup(item);
                        // Add throws on a repeated group _Id. The catch below then nulls groups,
                        // and the partly built switch grid never reaches grid1, because it is
                        // added only after the loop.
                        switchList.Add(item._Id, valvolioSwitch);
                        grid.Children.Add(valvolioSwitch, 1, row);
                        row++;
                    }
                    grid1.Children.Add(grid, 0, 2);
                }
                else
                {
                    noGrouplabel = new FirstLetterColorfulLabel(Res.NoGroup);
                    noGrouplabel.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                    noGrouplabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                    noGrouplabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
                    grid1.Children.Add(noGrouplabel, 0, 2);
                }
            }
            catch
            {
                // A page left half built sends nothing.
                groups = null;
            }

            // Reached both on success and after the catch, so the busy state is cleared either
            // way.
            this.IsBusy = false;
        }

        /// <summary>
        /// Scans every membership and returns true when any _Parent matches the group's _Id. For
        /// memberships with _Parent 5 and 9, group 9 gives true and group 7 gives false. A null
        /// list gives false, so the switch starts off.
        /// </summary>
        private Boolean memberInGroup(Group item)
        {
            Boolean memberIn = false;
            try
            {
                if (memberGroups != null)
                    foreach (MemberGroup item1 in memberGroups)
                        if (item1._Parent == item._Id)
                            memberIn = true;
            }
            catch
            { 
            }

            return memberIn;
        }

        /// <summary>
        /// Builds the request for all groups bound to owner 13 with Visibility set to Visible,
        /// carrying the current user's session key.
        /// </summary>
        public static Request getGroups()
        {
            Dictionary<String, Object> binding = new Dictionary<string, object>();
            binding.Add("_Owner", 13);
            binding.Add("Visibility", "Visible");

            Dictionary<String, object> values = new Dictionary<string, object>();
            values.Add("SessionKey", App.Instance.getUser().SessionKey);
            values.Add("Bindings", binding);

            return new Request(248415492, values);
        }

        /// <summary>
        /// Uses the same bindings as deleteMemberGroups; only the number given to Request differs.
        /// Its response fills memberGroups.
        /// </summary>
        private Request getMemberGroups(Member me)
        {
            Dictionary<String, Object> binding = new Dictionary<string, object>();
            binding.Add("_Owner", 13);
            binding.Add("_Member", me._Id);

            Dictionary<string, Object> values = new Dictionary<string, object>();
            values.Add(@"SessionKey", App.Instance.getUser().SessionKey);
            values.Add(@"Bindings", binding);

            return new Request(248415493, values);
        }

        private Request deleteMemberGroups(Member me)
        {
            Dictionary<String, Object> binding = new Dictionary<string, object>();
            binding.Add("_Owner", 13);
            binding.Add("_Member", me._Id);

            Dictionary<string, Object> values = new Dictionary<string, object>();
            values.Add(@"SessionKey", App.Instance.getUser().SessionKey);
            values.Add(@"Bindings", binding);

            return new Request(248414981, values);
        }

        /// <summary>
        /// Unlike the other builders, this one puts the list of new membership records under
        /// Bindings instead of a filter dictionary.
        /// </summary>
        private Request setMemberGroups(Member me, List<xMemberGroup> bindings)
        {
            Dictionary<String, object> values = new Dictionary<string, object>();
            values.Add("SessionKey", App.Instance.getUser().SessionKey);
            values.Add("Bindings", bindings);

            return new Request(248414469, values);
        }

        private bool tap;
        private async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            // BeginTap and EndTap bracket the handler with the tap flag. EndTap runs even when
            // the try block throws, because the catch is empty.
            NewControls.Methods.BeginTap(ref tap);
            try
            {
                this.IsBusy = true;
                if (groups != null)
                {
                    // The delete runs before the write so that the stored memberships end up
                    // matching the switches left on. If the delete response is missing or its
                    // Result is not 0, nothing more is sent and no alert is shown.
                    Response result = await App.Postman().sendPackage(deleteMemberGroups(member));
                    if (Methods.IsNotResponseNullOrContainerNull(result))
                        if (result.Result == 0)
                        {
                            List<xMemberGroup> list = new List<xMemberGroup>();
                            foreach (var item in switchList)
                            {
                                // Each switch that is on becomes one record whose _Parent is the
                                // group _Id it was keyed under. With switches on for groups 4 and
                                // 8, two records are sent.
                                if (item.Value.IsToggled)
                                    list.Add(
                                    new xMemberGroup
                                    {
                                        _Owner = 13,
                                        _Parent = item.Key,
                                        _Member = this.member._Id,
                                        Level = 1
                                    }
                                    );
                            }

                            // If every switch is off, nothing more is sent. The member then ends
                            // up in no groups, because the delete has already run. A failed
                            // write of the new set is shown.
                            if (list.Count > 0)
                            {
                                Response saved = await App.Postman().sendPackage(setMemberGroups(member, list));
                                // A missing response and zero affected rows both count as failure.
                                // The check short-circuits, so AffectedRows is read only on a
                                // valid response.
                                if (!Methods.IsNotResponseNullOrContainerNull(saved) || saved.AffectedRows == 0)
                                    Methods.popUpAlertInformation(this, Res.Error);
                            }
                        }
                }
                this.IsBusy = false;
            }
            catch
            { 
            }
            NewControls.Methods.EndTap(ref tap);
            
            // The page closes after every send, whether the requests succeeded, failed or threw.
            await this.Navigation.PopModalAsync();
        }

        /// <summary>
        /// Closes the page without sending anything; any error from the navigation call is
        /// swallowed.
        /// </summary>
        private async void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            try
            {
                await this.Navigation.PopModalAsync();
            }
            catch
            { 
            }
        }
    }
}
