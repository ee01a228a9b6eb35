using Autodesk.Revit.UI;
using RevitHost;
using ToolBox.GridCrop;
using Xunit;

namespace ToolBox.Tests
{
    public class GridCropTests
    {
        [Fact]
        public void FloorPlanGridsEndOnTheCropBoxAndOthersStay()
        {
            DemoModel model = new DemoModel();

            Assert.Equal(Result.Succeeded, Host.Run(new AdjustGridsInView(), model.Plan));

            Assert.Equal("(0, -5, 4) -> (0, 25, 4)", Host.Curve(model.Grid1, model.Plan));
            Assert.Equal("(-5, 15, 4) -> (30, 15, 4)", Host.Curve(model.GridB, model.Plan));
            Assert.Equal("(40, -10, 4) -> (40, 30, 4)", Host.Curve(model.Grid2, model.Plan));
            Assert.Empty(model.Level1.GetCurvesInView(Autodesk.Revit.DB.DatumExtentType.ViewSpecific, model.Plan));
        }
    }
}
