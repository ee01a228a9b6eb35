/*
 * Drives the visibility toggles on a fresh DemoModel each time and checks what ends up hidden,
 * filtered and printed. Each command runs through Host, so answers to its prompts go in as console
 * text and its messages come back as a string. A second run of the same toggle reverses the first.
 * A view template blocks the change until the user accepts its removal. The availability class
 * decides where the commands may run at all.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitHost;
using ToolBox.VisibilityTool;
using ToolBox.VisibilityTool.Auxiliar;
using Xunit;

namespace ToolBox.Tests
{
    public class VisibilityToolTests
    {
        /// <summary>
        /// These category ids are used to hide whole categories in the plan directly, bypassing the
        /// commands.
        /// </summary>
        private static readonly ElementId GridsCategory = new ElementId(BuiltInCategory.OST_Grids);
        private static readonly ElementId SectionsCategory = new ElementId(BuiltInCategory.OST_Sections);

        [Fact]
        public void GridToggleHidesThenShowsAndDisablesTheGridFilter()
        {
            DemoModel model = new DemoModel();
            using (Transaction t = new Transaction(model.Doc, "Filtrar"))
            {
                // An element that is no parameter filter, as a selection filter is.
                t.Start();
                // Added before the toggle runs, so the command meets a filter that is no parameter
                // filter and must step past it.
                model.Plan.AddFilter(new Element(model.Doc, "Filtro de seleção", null).Id);
                t.Commit();
            }

            Assert.Equal(Result.Succeeded, Host.Run(new GridVisibility(), model.Plan));
            Assert.True(model.Grid1.IsHidden(model.Plan) && model.GridA.IsHidden(model.Plan) && model.GridB.IsHidden(model.Plan));
            // Hiding the grids also turns the grid filter off in the view.
            Assert.False(model.Plan.GetIsFilterEnabled(model.GridFilter.Id));

            // Running the same command again shows all three grids.
            Assert.Equal(Result.Succeeded, Host.Run(new GridVisibility(), model.Plan));
            Assert.False(model.Grid1.IsHidden(model.Plan) || model.GridA.IsHidden(model.Plan) || model.GridB.IsHidden(model.Plan));
        }

        [Fact]
        public void SectionAndPlaneTogglesHideTheirElements()
        {
            DemoModel model = new DemoModel();

            Host.Run(new SectionVisibility(), model.Plan);
            Host.Run(new PlaneVisibility(), model.Plan);

            Assert.True(model.SectionMark.IsHidden(model.Plan));
            Assert.True(model.ReferencePlane.IsHidden(model.Plan));
        }

        [Fact]
        public void ViewTemplateIsRemovedOnlyWhenTheUserAgrees()
        {
            DemoModel model = new DemoModel();

            // "cancel" refuses to drop the elevation's template, so the template stays and nothing
            // is hidden.
            Host.Run(new GridVisibility(), model.Elevation, "cancel\n");
            Assert.Equal(model.Template.Id, model.Elevation.ViewTemplateId);
            Assert.False(model.Grid1.IsHidden(model.Elevation));

            // "ok" removes the template, and the grid is then hidden.
            Host.Run(new GridVisibility(), model.Elevation, "ok\n");
            Assert.Equal(ElementId.InvalidElementId, model.Elevation.ViewTemplateId);
            Assert.True(model.Grid1.IsHidden(model.Elevation));
        }

        [Fact]
        public void CategoryWithNothingInViewWarns()
        {
            DemoModel model = new DemoModel();

            string output = Host.Run(new LevelVisibility(), model.Plan, "", out Result result);

            Assert.Equal(Result.Succeeded, result);
            // With no levels in the plan, the command still succeeds but prints this warning and
            // hides nothing.
            Assert.Contains("Não existem níveis na vista.", output);
            Assert.False(model.Level1.IsHidden(model.Plan));
        }

        [Fact]
        public void HiddenCategoryIsShownAgainWithoutWarning()
        {
            DemoModel model = new DemoModel();
            using (Transaction t = new Transaction(model.Doc, "Ocultar"))
            {
                t.Start();
                model.Plan.SetCategoryHidden(GridsCategory, true);
                model.Plan.SetCategoryHidden(SectionsCategory, true);
                t.Commit();
            }

            // The output of both runs is joined, so one check covers both.
            string output = Host.Run(new GridVisibility(), model.Plan, "", out _) + Host.Run(new SectionVisibility(), model.Plan, "", out _);

            // A hidden category is shown again, and its elements do not end up hidden one by one
            // instead.
            Assert.False(model.Plan.GetCategoryHidden(GridsCategory));
            Assert.False(model.Grid1.IsHidden(model.Plan));
            Assert.False(model.Plan.GetCategoryHidden(SectionsCategory) || model.SectionMark.IsHidden(model.Plan));
            // Showing a hidden category prints no warning.
            Assert.DoesNotContain("Aviso", output);
        }

        [Fact]
        public void AvailabilityRefusesSheetsAndTemporaryIsolation()
        {
            DemoModel model = new DemoModel();
            VisibilityToolAvailability availability = new VisibilityToolAvailability();

            Assert.True(availability.IsCommandAvailable(new UIApplication(new UIDocument(model.Doc, model.Plan)), new CategorySet()));
            Assert.False(availability.IsCommandAvailable(new UIApplication(new UIDocument(model.Doc, model.Sheet)), new CategorySet()));
            // Temporary isolation on the plan is enough to make the tools unavailable there.
            model.Plan.IsolateElementTemporary(model.Wall.Id);
            Assert.False(availability.IsCommandAvailable(new UIApplication(new UIDocument(model.Doc, model.Plan)), new CategorySet()));
        }
    }
}
