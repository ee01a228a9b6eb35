/*
 * Runs the grid-trimming commands through Host and reads each datum's view-specific curve back as
 * text. The two constants hold curves as the model starts them, so matching one proves that a view
 * was left untouched. The other literals are the trimmed ends. Plans, sections, a detail looking
 * down, a 3D view, sheets with picked viewports and a run over all sheets each get their own
 * model.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitHost;
using ToolBox.GridCrop;
using Xunit;

namespace ToolBox.Tests
{
    public class GridCropTests
    {
        /// <summary>
        /// Before any trim, grid 1 in the plan runs from y -10 to 30, and level 1 in the section
        /// runs from y 30 to -10.
        /// </summary>
        private const string PlanGrid1 = "(0, -10, 4) -> (0, 30, 4)", SectionLevel1 = "(10, 30, 0) -> (10, -10, 0)";

        [Fact]
        public void FloorPlanGridsEndOnTheCropBoxAndOthersStay()
        {
            DemoModel model = new DemoModel();

            Assert.Equal(Result.Succeeded, Host.Run(new AdjustGridsInView(), model.Plan));

            // Grid 1 is cut from y -10..30 to y -5..25, and grid B is cut to x -5..30, the crop
            // box edges. Grid 2, at x 40, keeps its full length.
            Assert.Equal("(0, -5, 4) -> (0, 25, 4)", Host.Curve(model.Grid1, model.Plan));
            Assert.Equal("(-5, 15, 4) -> (30, 15, 4)", Host.Curve(model.GridB, model.Plan));
            Assert.Equal("(40, -10, 4) -> (40, 30, 4)", Host.Curve(model.Grid2, model.Plan));
            // Trimming the plan does not reach the level drawn in the section.
            Assert.Equal(SectionLevel1, Host.Curve(model.Level1, model.Section));
        }

        [Fact]
        public void SectionTrimsGridsAndLevels()
        {
            DemoModel model = new DemoModel();

            Assert.Equal(Result.Succeeded, Host.Run(new AdjustGridsInView(), model.Section));

            // In the section both grids and levels are cut: grid A to z 18..-3 and level 2 to y
            // 21..-7.
            Assert.Equal("(10, 0, 18) -> (10, 0, -3)", Host.Curve(model.GridA, model.Section));
            Assert.Equal("(10, 21, 10) -> (10, -7, 10)", Host.Curve(model.Level2, model.Section));
            Assert.Equal(PlanGrid1, Host.Curve(model.Grid1, model.Plan));
        }

        [Fact]
        public void LevelsStayInPlansAndInDetailsLookingDown()
        {
            DemoModel model = new DemoModel();
            // This detail's box tops out at z 4, the height the datums are drawn at, which makes
            // it a detail that looks down.
            View detail = new ViewSection(model.Doc, "Detalhe superior", ViewType.Detail, new BoundingBoxXYZ { Min = new XYZ(-5, -5, -10), Max = new XYZ(30, 25, 4) });
            Line level = Line.CreateBound(new XYZ(-10, 20, 4), new XYZ(50, 20, 4));
            using (Transaction t = new Transaction(model.Doc, "Nível"))
            {
                t.Start();
                // The same 60-long level line is set in both views, so either run can be checked
                // against it.
                model.Level1.SetCurveInView(DatumExtentType.ViewSpecific, model.Plan, level);
                model.Level1.SetCurveInView(DatumExtentType.ViewSpecific, detail, level);
                t.Commit();
            }

            Host.Run(new AdjustGridsInView(), model.Plan);
            Host.Run(new AdjustGridsInView(), detail);

            Assert.Equal(level.ToString(), Host.Curve(model.Level1, model.Plan));
            // The level keeps its line in the detail, while grid 1 there is cut to the box's y
            // -5..25.
            Assert.Equal(level.ToString(), Host.Curve(model.Level1, detail));
            Assert.Equal("(0, -5, 4) -> (0, 25, 4)", Host.Curve(model.Grid1, detail));
        }

        [Fact]
        public void ViewTypeOutsideTheValidSetIsLeftAlone()
        {
            DemoModel model = new DemoModel();

            // A 3D view is outside the views the command trims, yet the command still reports
            // success.
            Assert.Equal(Result.Succeeded, Host.Run(new AdjustGridsInView(), model.View3D));
            Assert.Equal(PlanGrid1, Host.Curve(model.Grid1, model.Plan));
        }

        [Fact]
        public void OnSheetOnlyPickedViewportsAreTrimmed()
        {
            DemoModel model = new DemoModel();

            // Host feeds this text as the picks: the plan viewport and a wall, which is no
            // viewport.
            Assert.Equal(Result.Succeeded, Host.Run(new AdjustGridsInView(), model.Sheet, model.PlanViewport.Id + " " + model.Wall.Id));

            Assert.Equal("(0, -5, 4) -> (0, 25, 4)", Host.Curve(model.Grid1, model.Plan));
            // The section's viewport was not picked, so level 1 there is untouched.
            Assert.Equal(SectionLevel1, Host.Curve(model.Level1, model.Section));
        }

        [Fact]
        public void OnSheetEscCancelsWithoutChange()
        {
            DemoModel model = new DemoModel();

            // A bare newline ends picking with nothing chosen, which gives Cancelled and no
            // change.
            Assert.Equal(Result.Cancelled, Host.Run(new AdjustGridsInView(), model.Sheet, "\n"));
            Assert.Equal(PlanGrid1, Host.Curve(model.Grid1, model.Plan));
        }

        [Fact]
        public void AllSheetsTrimsEveryPlacedView()
        {
            DemoModel model = new DemoModel();

            // Run from an elevation, the command trims the plan and section placed on sheets as
            // well as the elevation itself.
            Assert.Equal(Result.Succeeded, Host.Run(new AdjustGridsInAllSheets(), model.Elevation));

            Assert.Equal("(0, -5, 4) -> (0, 25, 4)", Host.Curve(model.Grid1, model.Plan));
            Assert.Equal("(10, 21, 0) -> (10, -7, 0)", Host.Curve(model.Level1, model.Section));
            Assert.Equal("(0, -8, 35) -> (0, -8, -5)", Host.Curve(model.Grid1, model.Elevation));
        }
    }
}
