/*
 * Checks the dalroZo collector, selection filters and category comparer, plus the ViewGen
 * availability rule, against a fresh DemoModel in each test. The assertions compare returned ids
 * as ordered arrays, so the collectors must return elements in the order the model holds them. The
 * tests also show which overloads are scoped to a view and which ones search the whole document.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using dalroZo.Collector;
using dalroZo.Selection;
using RevitHost;
using ToolBox.GridCrop.Auxiliar;
using ToolBox.ViewGen.Auxiliar;
using Xunit;

namespace ToolBox.Tests
{
    public class DalroZoTests
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so each test starts from an untouched
        /// model.
        /// </summary>
        private readonly DemoModel model = new DemoModel();

        [Fact]
        public void ByCategoryAndByClassLeaveTypesOutAndFollowTheView()
        {
            // A wall type is added so the category query has a type to skip; only the two wall
            // instances come back.
            new ElementType(model.Doc, "Parede genérica", new Category(BuiltInCategory.OST_Walls, CategoryType.Model));

            Assert.Equal(new[] { model.Wall.Id, model.DiagonalWall.Id }, Collector.GetElementsOfCategory(model.Doc, BuiltInCategory.OST_Walls));
            // The view-scoped overload returns three grids, while the document-wide class query
            // below counts four.
            Assert.Equal(new[] { model.Grid1.Id, model.GridA.Id, model.GridB.Id }, Collector.GetElementsOfCategory(model.Doc, model.Plan.Id, BuiltInCategory.OST_Grids));
            Assert.Equal(4, Collector.GetElementsOfClass(model.Doc, typeof(Grid)).Count);
            Assert.Equal(new[] { model.Level1.Id, model.Level2.Id }, Collector.GetElementsOfClass(model.Doc, typeof(Level), model.Section.Id));
            // Asking for ElementType itself yields nothing, so class queries leave types out even
            // when types are what is asked for.
            Assert.Empty(Collector.GetElementsOfClass(model.Doc, typeof(ElementType)));
        }

        [Fact]
        public void ViewTypesAndViews()
        {
            ElementId detail = Collector.GetViewTypeIdFromDocument(model.Doc, ViewFamily.Detail);

            Assert.Equal("Detalhe", model.Doc.GetElement(detail).Name);
            // Asking for the Sheet family makes it throw rather than return an invalid id.
            Assert.Throws<InvalidOperationException>(() => Collector.GetViewTypeIdFromDocument(model.Doc, ViewFamily.Sheet));
            // The template comes back along with the elevation, so templates count as views of
            // their type.
            Assert.Equal(new[] { model.Template.Id, model.Elevation.Id }, Collector.GetViewsOfType(model.Doc, ViewType.Elevation));
        }

        [Fact]
        public void HostLevelSkipsParametersThatHoldNoId()
        {
            Assert.Equal(model.Level1.Id, Collector.GetElementHostLevel(model.Wall));
            // A reference plane has no level to report, so the result is the invalid id instead of
            // an exception.
            Assert.Equal(ElementId.InvalidElementId, Collector.GetElementHostLevel(model.ReferencePlane));
        }

        [Fact]
        public void SelectionFiltersAcceptTheirCategoryOnly()
        {
            CategorySelectionFilter viewports = new CategorySelectionFilter(BuiltInCategory.OST_Viewports);
            CategoryTypeSelectionFilter modelElements = new CategoryTypeSelectionFilter(CategoryType.Model);

            Assert.True(viewports.AllowElement(model.PlanViewport));
            Assert.False(viewports.AllowElement(model.Wall) || viewports.AllowElement(model.Plan));
            Assert.True(modelElements.AllowElement(model.Column));
            Assert.False(modelElements.AllowElement(model.Grid1) || modelElements.AllowElement(model.Plan));
            // Both filters refuse these references even though the elements behind them pass
            // AllowElement above.
            Assert.False(viewports.AllowReference(new Reference(model.PlanViewport), XYZ.Zero) || modelElements.AllowReference(new Reference(model.Wall), XYZ.Zero));
        }

        [Fact]
        public void CategoryComparerComparesIds()
        {
            // The second entry is the wall looked up again by id, so the comparer folds it into
            // the first and two remain.
            Element[] elements = { model.Wall, model.Doc.GetElement(model.Wall.Id), model.DiagonalWall };

            Assert.Equal(2, elements.Distinct(new CategoryComparer()).Count());
        }

        [Fact]
        public void ViewGenAvailableInModelViewsOnly()
        {
            ViewGenAvailability availability = new ViewGenAvailability();
            Func<View, bool> available = view => availability.IsCommandAvailable(new UIApplication(new UIDocument(model.Doc, view)), new CategorySet());

            Assert.True(available(model.Plan) && available(model.View3D));
            Assert.False(available(model.Sheet));
            // With no active document the command is reported unavailable rather than failing.
            Assert.False(availability.IsCommandAvailable(new UIApplication(null), new CategorySet()));
        }
    }
}
