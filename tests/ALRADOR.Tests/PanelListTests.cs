/*
 * Tests how the panel lists, filters, refreshes and shows Rhino objects. Start builds a document
 * with one object holding the ALRADOR user-data entries from TestHost and one plain object. It
 * starts the panel, selects both in Rhino and calls SelectObjects, so each test begins with both
 * objects listed. The tests then call MainViewModel methods, which reach Rhino through the host
 * handlers that TestHost.JoinHost subscribed. They read back the objects' hidden and selected
 * flags and the "Visible"/"Hidden" strings of the buttons.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ALRADOR.Rhinoceros;
using ALRADOR.ViewModels.Controls;
using ALRADOR.ViewModels.ViewModels;
using Rhino;
using Rhino.DocObjects;
using Rhino.PlugIns;
using Xunit;

namespace ALRADOR.Tests
{
    public class PanelListTests
    {
        RhinoDoc _doc;
        MainViewModel _vm;
        /// <summary>
        /// _block holds the ALRADOR user data, and _plain holds none.
        /// </summary>
        Guid _block, _plain;

        /// <summary>
        /// A started panel on a document with an ALRADOR object and a plain one, both picked into
        /// the panel list.
        /// </summary>
        async Task Start()
        {
            _doc = TestHost.NewDocument();
            // Keys and values alternate: the standards text goes under alrador_standards and the
            // cost text under alrador_user_data.
            _block = TestHost.AddObject(_doc, "alrador_standards", TestHost.Standards, "alrador_user_data", TestHost.UserData);
            _plain = TestHost.AddObject(_doc);
            _vm = await TestHost.StartPanel(_doc);
            _doc.Objects.FindId(_block).Select(true);
            _doc.Objects.FindId(_plain).Select(true);
            // SelectObjects reads the current Rhino selection, so both objects must be selected
            // before the call.
            _vm.SelectObjects();
        }

        bool IsHidden(Guid id) => _doc.Objects.FindId(id).IsHidden;

        [Fact]
        public async Task SelectListsThePickedObjectsFromTheirUserData()
        {
            await Start();

            Assert.Equal(2, _vm.SelectedObjects.Count);
            var block = _vm.SelectedObjects.Single(x => x.Id == _block);
            Assert.True(block.IsALRADORObject);
            Assert.Equal("Block A", block.Label);
            Assert.Equal("a1", block.Uuid);
            Assert.Equal("building", block.ObjectType);
            // "12.346" in the standards text is read as 12.35, rounded to two decimals.
            Assert.Equal(12.35, block.Area);
            Assert.Equal(100.5, block.Cost);
            var plain = _vm.SelectedObjects.Single(x => x.Id == _plain);
            Assert.False(plain.IsALRADORObject);
            // An object without ALRADOR data is labelled with its id.
            Assert.Equal(_plain.ToString(), plain.Label);
            // After listing, no object is left selected in Rhino.
            Assert.DoesNotContain(_doc.Objects, x => x.IsSelected(false) > 0);
        }

        [Fact]
        public async Task FilterShowsOnlyALRADORObjectsAndPressedAgainShowsAll()
        {
            await Start();

            // The first press keeps only ALRADOR objects and swaps the filter button for the
            // showing button.
            _vm.FilterPanelObjects();
            Assert.Equal(new[] { _block }, _vm.SelectedObjects.Select(x => x.Id));
            Assert.Equal("Visible", _vm.IsShowingButton);
            Assert.Equal("Hidden", _vm.IsFilterButton);

            // A document button in between leaves the panel's own state alone.
            _vm.ShowALRADORDocumentObjects();
            // The second press lists both objects again. The document button pressed between the
            // presses does not change the panel's filter state.
            _vm.FilterPanelObjects();
            Assert.Equal(2, _vm.SelectedObjects.Count);
            Assert.Equal("Visible", _vm.IsFilterButton);
            Assert.Equal("Hidden", _vm.IsShowingButton);
            Assert.Equal("Hidden", _vm.IsShowALRADORButton);
            Assert.Equal("Visible", _vm.IsHideALRADORButton);

            _vm.FilterPanelObjects();
            // Clearing empties the list and resets the buttons, so the next press filters again.
            _vm.ClearPanelObjects();
            Assert.Empty(_vm.SelectedObjects);
            Assert.Equal("Visible", _vm.IsFilterButton);
            Assert.Equal("Hidden", _vm.IsShowingButton);

            // After a clear, the next press filters the newly picked objects.
            _doc.Objects.FindId(_block).Select(true);
            _doc.Objects.FindId(_plain).Select(true);
            _vm.SelectObjects();
            _vm.FilterPanelObjects();
            Assert.Equal(new[] { _block }, _vm.SelectedObjects.Select(x => x.Id));
        }

        [Fact]
        public async Task RefreshRereadsChangedObjectsAndDropsDeletedOnes()
        {
            await Start();
            // This object holds only the standards entry.
            var other = TestHost.AddObject(_doc, "alrador_standards", TestHost.Standards);
            _doc.Objects.FindId(other).Select(true);
            _vm.SelectObjects();
            // A new selection replaces the list rather than adding to it.
            Assert.Single(_vm.SelectedObjects);

            _doc.Objects.FindId(_block).Select(true);
            _doc.Objects.FindId(other).Select(true);
            _vm.SelectObjects();
            var attributes = new ObjectAttributes();
            attributes.UserDictionary.Set("alrador_standards", TestHost.Standards.Replace("Block A", "Block B"));
            // The block's attributes are replaced with a renamed standards text. The other object
            // is deleted before the refresh.
            _doc.Objects.ModifyAttributes(_doc.Objects.FindId(_block), attributes, true);
            _doc.Objects.Delete(other, true);
            // AutoRefresh rereads each listed object and drops the deleted one, leaving only the
            // block under its new name.
            _vm.AutoRefresh();
            Assert.Equal("Block B", _vm.SelectedObjects.Single().Name);

            // The same on idle, once an object's attributes changed.
            PlugIn.LoadPlugIn(typeof(ALRADORRhinocerosPlugIn));
            attributes = new ObjectAttributes();
            attributes.UserDictionary.Set("alrador_standards", TestHost.Standards.Replace("Block A", "Block C"));
            _doc.Objects.ModifyAttributes(_doc.Objects.FindId(_block), attributes, true);
            Assert.Equal("Block B", _vm.SelectedObjects.Single().Name);
            RhinoApp.Wait();
            Assert.Equal("Block C", _vm.SelectedObjects.Single().Name);
        }

        [Fact]
        public async Task DocumentButtonsShowOnlyALRADORThenHideThemThenShowAll()
        {
            await Start();
            Assert.Equal("Visible", _vm.IsShowALRADORButton);

            // An ALRADOR object hidden earlier is shown again.
            _doc.Objects.Hide(_block, true);
            _vm.ShowALRADORDocumentObjects();
            Assert.False(IsHidden(_block));
            Assert.True(IsHidden(_plain));
            // Exactly one of the three document buttons is visible at each step, in the order
            // show, hide, show all.
            Assert.Equal(new[] { "Hidden", "Visible", "Hidden" }, new[] { _vm.IsShowALRADORButton, _vm.IsHideALRADORButton, _vm.IsShowAllALRADORButton });

            _vm.HideALRADORDocumentObjects();
            Assert.True(IsHidden(_block));
            Assert.False(IsHidden(_plain));
            Assert.Equal(new[] { "Hidden", "Hidden", "Visible" }, new[] { _vm.IsShowALRADORButton, _vm.IsHideALRADORButton, _vm.IsShowAllALRADORButton });

            _vm.ShowAllDocumentObjects();
            Assert.False(IsHidden(_block));
            Assert.False(IsHidden(_plain));
            Assert.Equal(new[] { "Visible", "Hidden", "Hidden" }, new[] { _vm.IsShowALRADORButton, _vm.IsHideALRADORButton, _vm.IsShowAllALRADORButton });
        }

        [Fact]
        public async Task SelectingListItemsSelectsExactlyThoseInRhino()
        {
            await Start();
            // The plain object is selected in Rhino beforehand, so the test also shows that
            // objects left out of SelectedItems get deselected.
            _doc.Objects.FindId(_plain).Select(true);

            _vm.SelectedItems = new ObservableCollection<ElementVM>(_vm.SelectedObjects.Where(x => x.IsALRADORObject));

            Assert.Equal(1, _doc.Objects.FindId(_block).IsSelected(false));
            Assert.Equal(0, _doc.Objects.FindId(_plain).IsSelected(false));
        }

        [Fact]
        public async Task FilterObjectsAndTheExpiredLicenseMessageWorkWhenCalled()
        {
            await Start();

            // FilterObjects leaves only the listed ids visible and hides every other object.
            RhinoMethods.FilterObjects(new[] { _plain }.ToList());
            Assert.True(IsHidden(_block));
            Assert.False(IsHidden(_plain));
            // An object hidden by the earlier filter is shown again once listed.
            RhinoMethods.FilterObjects(new[] { _block }.ToList());
            Assert.False(IsHidden(_block));
            Assert.True(IsHidden(_plain));

            string output = await TestHost.Console(() =>
            {
                // The expired-licence message goes to the console, where TestHost.Console captures
                // it.
                RhinoMethods.LaunchErrorLicenseExpired();
                return Task.CompletedTask;
            });
            Assert.Contains("Your license has expired", output);
        }
    }
}
