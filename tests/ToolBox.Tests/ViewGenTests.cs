/*
 * Exercises ViewGen pieces one at a time. These are the padded boxes BoxElement builds around an
 * element, the private CreateDetailView reached by reflection, and view naming with numbered
 * copies. ViewGroup ordering, the static lists DeleteUnusedViews drains, the parameter search and
 * the Request hand-off are also covered. The constructor makes the plan the active view and passes
 * it to DocInfo.Init, so code that reaches the document through that static state sees this test's
 * model.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitHost;
using ToolBox.Common;
using ToolBox.Standard;
using ToolBox.ViewGen.Auxiliar;
using ToolBox.ViewGen.Exceptions;
using Xunit;

namespace ToolBox.Tests
{
    public class ViewGenTests
    {
        /// <summary>
        /// This is the margin the boxes are expected to add to each Max coordinate, about 1.64.
        /// </summary>
        private static readonly double Pad = 50 / 30.48;
        private readonly DemoModel model = new DemoModel();
        private readonly UIDocument uiDocument;

        public ViewGenTests()
        {
            uiDocument = new UIDocument(model.Doc, model.Plan);
            // DocInfo is static, so it is pointed at this test's model before any ViewGen code
            // runs.
            DocInfo.Init(new ExternalCommandData(new UIApplication(uiDocument)));
        }

        [Fact]
        public void StraightWallGetsARotatedBoxBothPadded()
        {
            BoxElement box = new BoxElement(model.Wall);

            // A wall with a location line gets a second box turned to follow it.
            Assert.NotSame(box.BBox, box.RotatedBBox);
            Assert.Equal(new XYZ(20 + Pad, 0.5 + Pad, 10 + Pad).ToString(), box.BBox.Max.ToString());
            Assert.Equal(new XYZ(10 + Pad, 1 + Pad, 5 + Pad).ToString(), box.RotatedBBox.Max.ToString());
            // The rotated box sits at (10, 0, 5) and its Max is measured from there. So its x is
            // 10 + Pad, while the axis-aligned box reaches 20 + Pad.
            Assert.Equal(new XYZ(10, 0, 5).ToString(), box.RotatedBBox.Transform.Origin.ToString());
        }

        [Fact]
        public void ElementWithoutLocationLineKeepsOneBoxAndWithoutBoxThrows()
        {
            BoxElement box = new BoxElement(model.Column);

            // Without a location line, the rotated box is the same object as the plain one.
            Assert.Same(box.BBox, box.RotatedBBox);
            Assert.Equal(new XYZ(20.5 + Pad, 15.5 + Pad, 10 + Pad).ToString(), box.BBox.Max.ToString());
            // An element with no box makes the constructor throw.
            Assert.Throws<LocationNotFoundException>(() => new BoxElement(model.ReferencePlane));
        }

        [Fact]
        public void IsolatedDetailViewIsMadeWithADetailViewType()
        {
            ViewSection view = CreateNorthViews("Vista Norte - 12")[0];

            Assert.Equal(ViewType.Detail, view.ViewType);
            Assert.Equal("Vista Norte - 12", view.Name);
            Assert.Equal(new XYZ(0, -1, 0).ToString(), view.ViewDirection.ToString());
            // Only the wall is visible in the new view, yet no temporary hide/isolate mode is left
            // on it.
            Assert.Equal(new[] { model.Wall.Id }, new FilteredElementCollector(model.Doc, view.Id).ToElementIds());
            Assert.False(view.IsInTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate));
        }

        [Fact]
        public void ViewNamesCountOnlyTheirOwnNumberedCopies()
        {
            List<ViewSection> views = CreateNorthViews("Vista Norte - 12", "Vista Norte - 1", "Vista Norte - 1");
            // "Vista Norte - 12" does not count as a copy of "Vista Norte - 1"; only an exact
            // repeat gets the "(1)" suffix.
            Assert.Equal(new[] { "Vista Norte - 12", "Vista Norte - 1", "Vista Norte - 1 (1)" }, views.Select(view => view.Name));

            // Once the base view is deleted, its numbered copy is the one to follow.
            using (Transaction t = new Transaction(model.Doc, "Apagar"))
            {
                t.Start();
                model.Doc.Delete(new List<ElementId> { views[1].Id });
                t.Commit();
            }
            // With the base view deleted, the next copy takes (2), one past the surviving "(1)".
            Assert.Equal("Vista Norte - 1 (2)", CreateNorthViews("Vista Norte - 1")[0].Name);
        }

        private List<ViewSection> CreateNorthViews(params string[] names)
        {
            // CreateDetailView is private, so it is found through reflection and invoked with its
            // five arguments.
            MethodInfo create = typeof(ViewGen.ViewGen).GetMethod("CreateDetailView", BindingFlags.NonPublic | BindingFlags.Instance);
            using (Transaction t = new Transaction(model.Doc, "Criar"))
            {
                t.Start();
                // All views are made in one transaction, so each later name sees the views made
                // before it.
                List<ViewSection> views = names.Select(name => (ViewSection)create.Invoke(new ViewGen.ViewGen(), new object[] { new BoxElement(model.Wall), "Norte", false, true, name })).ToList();
                t.Commit();
                return views;
            }
        }

        [Fact]
        public void ViewGroupMapsViewsInNameOrder()
        {
            ViewGroup group = new ViewGroup("Normal", new List<View> { model.Plan, model.Section, model.Elevation, model.Template, model.Sheet, model.View3D });

            // The six views give six keys in this order, whatever order the list had.
            Assert.Equal(new[] { "Superior", "Norte", "Sul", "Leste", "Oeste", "Vista3D" }, group.ViewsMap.Keys);
            Assert.Same(model.View3D, group.ViewsMap["Vista3D"]);
            Assert.Same(model.Section, group.ViewsMap["Norte"]);
        }

        [Fact]
        public void DeleteUnusedViewsDeletesActivatesAndClears()
        {
            // The static lists are set by hand, so the call has something to delete and activate.
            ViewGen.ViewGen.ViewsToDelete = new List<ElementId> { model.Section.Id };
            ViewGen.ViewGen.CreatedViews = new List<View> { model.Elevation, model.View3D };

            ViewGen.ViewGen.DeleteUnusedViews();

            Assert.Null(model.Doc.GetElement(model.Section.Id));
            // The last created view becomes the active one.
            Assert.Same(model.View3D, uiDocument.ActiveView);
            Assert.Empty(ViewGen.ViewGen.ViewsToDelete);
            Assert.Empty(ViewGen.ViewGen.CreatedViews);

            // A second call, with both lists empty, deletes nothing and leaves the active view as
            // it was.
            ViewGen.ViewGen.DeleteUnusedViews();
            Assert.Same(model.View3D, uiDocument.ActiveView);
        }

        [Fact]
        public void SearchSelectsElementsWhoseParameterShowsTheValue()
        {
            SearchTool.SearchTool.ParameterName = "Restrição da base";
            SearchTool.SearchTool.ParameterValue = "Nível 1";
            // Matches on the value the parameter shows, here a level name, and selects both walls.
            SearchTool.SearchTool.SearchElementsByParam();
            Assert.Equal(new[] { model.Wall.Id, model.DiagonalWall.Id }, uiDocument.Selection.GetElementIds());

            SearchTool.SearchTool.ParameterName = "Sem parâmetro";
            // A parameter that no element has clears the selection instead of keeping the last
            // result.
            SearchTool.SearchTool.SearchElementsByParam();
            Assert.Empty(uiDocument.Selection.GetElementIds());
        }

        [Fact]
        public void RequestTakeReturnsTheLastAndResets()
        {
            Request request = new Request();
            request.Make(RequestId.Search);
            request.Make(RequestId.CancelCreate);

            // The later Make replaced the earlier one, and Take resets the request, so the second
            // Take gets Invalid.
            Assert.Equal(RequestId.CancelCreate, request.Take());
            Assert.Equal(RequestId.Invalid, request.Take());
        }
    }
}
