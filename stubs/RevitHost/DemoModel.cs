// Stand-in for Revit's part: the small demo model that the host opens (see README).
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace RevitHost
{
    /// <summary>
    /// Two levels, four grids (grid 2 outside the plan's crop), two walls, a column, a reference
    /// plane, a floor plan with a filter on grids, a section and its mark, an elevation under a view
    /// template, a 3D view and a sheet with the plan and the section. Units are feet.
    /// </summary>
    public class DemoModel
    {
        public readonly Document Doc = new Document();
        public readonly Level Level1, Level2;
        public readonly Grid Grid1, Grid2, GridA, GridB;
        public readonly Wall Wall, DiagonalWall;
        public readonly FamilyInstance Column;
        public readonly Element ReferencePlane, SectionMark;
        public readonly ParameterFilterElement GridFilter;
        public readonly View Template, Plan, Section, Elevation, View3D;
        public readonly ViewSheet Sheet;
        public readonly Viewport PlanViewport, SectionViewport;

        public DemoModel()
        {
            foreach (KeyValuePair<string, ViewFamily> type in new Dictionary<string, ViewFamily>
            {
                ["Planta"] = ViewFamily.FloorPlan, ["Corte"] = ViewFamily.Section, ["Detalhe"] = ViewFamily.Detail,
                ["Elevação"] = ViewFamily.Elevation, ["3D"] = ViewFamily.ThreeDimensional
            })
            {
                new ViewFamilyType(Doc, type.Key, type.Value);
            }

            Line levelLine = Line.CreateBound(new XYZ(-10, -10, 0), new XYZ(50, -10, 0));
            Level1 = new Level(Doc, "Nível 1", 0, levelLine, new XYZ(0, 40, 0));
            Level2 = new Level(Doc, "Nível 2", 10, levelLine, new XYZ(0, 40, 0));
            Grid1 = new Grid(Doc, "1", Line.CreateBound(new XYZ(0, -10, 0), new XYZ(0, 30, 0)), -5, 40);
            Grid2 = new Grid(Doc, "2", Line.CreateBound(new XYZ(40, -10, 0), new XYZ(40, 30, 0)), -5, 40);
            GridA = new Grid(Doc, "A", Line.CreateBound(new XYZ(-10, 0, 0), new XYZ(50, 0, 0)), -5, 40);
            GridB = new Grid(Doc, "B", Line.CreateBound(new XYZ(-10, 15, 0), new XYZ(50, 15, 0)), -5, 40);

            Wall = new Wall(Doc, "Parede reta", Line.CreateBound(new XYZ(0, 0, 0), new XYZ(20, 0, 0)), Level1, 10);
            DiagonalWall = new Wall(Doc, "Parede diagonal", Line.CreateBound(new XYZ(25, 0, 0), new XYZ(35, 10, 0)), Level1, 10);
            Column = new FamilyInstance(Doc, "Pilar", new Category(BuiltInCategory.OST_Columns, CategoryType.Model),
                new BoundingBoxXYZ { Min = new XYZ(19.5, 14.5, 0), Max = new XYZ(20.5, 15.5, 10) }, Level1);
            ReferencePlane = new Element(Doc, "Plano de referência", new Category(BuiltInCategory.OST_CLines, CategoryType.Annotation));
            GridFilter = new ParameterFilterElement(Doc, "Filtro de eixos", new List<ElementId> { new ElementId(BuiltInCategory.OST_Grids) });

            Template = new ViewSection(Doc, "Modelo de elevação", ViewType.Elevation, null, true);
            Plan = new ViewPlan(Doc, "Planta Nível 1", Box(XYZ.Zero, XYZ.BasisX, XYZ.BasisY, new XYZ(-5, -5, -10), new XYZ(30, 25, 4)));
            // Looking east across the grids A and B, the plane at x = 10.
            Section = new ViewSection(Doc, "Corte 1", ViewType.Section, Box(new XYZ(10, 7, 0), XYZ.BasisY.Negate(), XYZ.BasisZ, new XYZ(-14, -3, -20), new XYZ(14, 18, 0)));
            SectionMark = new Element(Doc, "Corte 1", new Category(BuiltInCategory.OST_Viewers, CategoryType.Annotation));
            // Looking north across the grids 1 and 2, the plane at y = -8.
            Elevation = new ViewSection(Doc, "Elevação Norte", ViewType.Elevation, Box(new XYZ(15, -8, 0), XYZ.BasisX, XYZ.BasisZ, new XYZ(-20, -3, -30), new XYZ(20, 18, 0)));
            View3D = new View3D(Doc, "Vista 3D");
            Sheet = new ViewSheet(Doc, "Folha A101");
            PlanViewport = new Viewport(Doc, Sheet, Plan);
            SectionViewport = new Viewport(Doc, Sheet, Section);

            using (Transaction t = new Transaction(Doc, "Modelo"))
            {
                t.Start();
                Elevation.ViewTemplateId = Template.Id;
                Plan.AddFilter(GridFilter.Id);
                t.Commit();
            }
        }

        public IEnumerable<View> Views => new[] { Plan, Section, Elevation, View3D, Sheet };

        /// <summary>
        /// A crop box whose view direction (BasisZ) is right x up.
        /// </summary>
        private static BoundingBoxXYZ Box(XYZ origin, XYZ right, XYZ up, XYZ min, XYZ max)
        {
            Transform transform = Transform.Identity;
            transform.Origin = origin;
            transform.BasisX = right;
            transform.BasisY = up;
            transform.BasisZ = right.CrossProduct(up);
            return new BoundingBoxXYZ { Transform = transform, Min = min, Max = max };
        }
    }
}
