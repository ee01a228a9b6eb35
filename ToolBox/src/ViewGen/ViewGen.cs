/*
 * Lets the user pick one model element and builds a set of detail views (top and four side views)
 * plus an isometric 3D view framed on it, then hands them to a window for display. Execute drives
 * everything inside a single transaction. CreateDetailView and Create3DView frame each view from
 * the element's box, SetViewName picks a name not yet used, and IsolateElementInView hides
 * everything else when isolation is asked for. The static CreatedViews and ViewsToDelete lists are
 * reset to null on each run. DeleteUnusedViews later deletes whatever ids are in ViewsToDelete and
 * activates each view in CreatedViews.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using dalroZo.Collector;
using dalroZo.Selection;
using ToolBox.Standard;
using ToolBox.ViewGen.Auxiliar;
using ToolBox.ViewGen.Exceptions;

namespace ToolBox.ViewGen
{
    /// <summary>
    /// Manual transaction mode means Revit opens no transaction for the command, so Execute and
    /// DeleteUnusedViews start and commit their own.
    /// </summary>
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class ViewGen : IExternalCommand
    {
        /// <summary>
        /// Views to activate in DeleteUnusedViews; null after each Execute until something assigns
        /// it.
        /// </summary>
        public static List<View> CreatedViews;
        /// <summary>
        /// Ids deleted in DeleteUnusedViews; null after each Execute until something assigns it.
        /// </summary>
        public static List<ElementId> ViewsToDelete;

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // DocInfo must be initialised first, because every helper below reads DocInfo.Doc or
            // DocInfo.UIDoc.
            DocInfo.Init(commandData);
            Dictionary<string, List<View>> dict = new Dictionary<string, List<View>>();
            CreatedViews = null;
            ViewsToDelete = null;

            try
            {
                // PickObject throws OperationCanceledException when the user escapes the pick,
                // which the first catch turns into Result.Cancelled.
                Element elem = SelectedElement();
                BoxElement boxElem = new BoxElement(elem);
                string elemIdValue = boxElem.Elem.Id.ToString();

                // All views are created in this one transaction; if any step throws, the
                // transaction is disposed without Commit and Revit rolls every created view back.
                using (Transaction tx = new Transaction(DocInfo.Doc, "ToolBox: Criar vistas"))
                {
                    tx.Start();
                    // Each set is six views in a fixed order: Superior, Norte, Sul, Leste, Oeste,
                    // then 3D. The dictionary key tells the window which variant the set is.
                    dict.Add("Normal", new List<View> {
                        CreateDetailView(boxElem, "Superior", false, false, "Vista Superior - " + elemIdValue),
                        CreateDetailView(boxElem, "Norte", false, false, "Vista Norte - " + elemIdValue),
                        CreateDetailView(boxElem, "Sul", false, false, "Vista Sul - " + elemIdValue),
                        CreateDetailView(boxElem, "Leste", false, false, "Vista Leste - " + elemIdValue),
                        CreateDetailView(boxElem, "Oeste", false, false, "Vista Oeste - " + elemIdValue),
                        Create3DView(boxElem, false, false, "Vista 3D - " + elemIdValue)});

                    dict.Add("IsolatedNormal", new List<View> {
                        CreateDetailView(boxElem, "Superior", false, true, "Vista Superior I - " + elemIdValue),
                        CreateDetailView(boxElem, "Norte", false, true, "Vista Norte I - " + elemIdValue),
                        CreateDetailView(boxElem, "Sul", false, true, "Vista Sul I - " + elemIdValue),
                        CreateDetailView(boxElem, "Leste", false, true, "Vista Leste I - " + elemIdValue),
                        CreateDetailView(boxElem, "Oeste", false, true, "Vista Oeste I - " + elemIdValue),
                        Create3DView(boxElem, false, true, "Vista 3D I - " + elemIdValue)});

                    // The rotated and isolated-rotated sets are built only when the != comparison
                    // finds RotatedBBox different from BBox, so an element without a distinct
                    // rotated box yields just two sets.
                    if (boxElem.BBox != boxElem.RotatedBBox)
                    {
                        dict.Add("Rotated", new List<View> {
                            CreateDetailView(boxElem, "Superior", true, false, "Vista Superior R - " + elemIdValue),
                            CreateDetailView(boxElem, "Norte", true, false, "Vista Norte R - " + elemIdValue),
                            CreateDetailView(boxElem, "Sul", true, false, "Vista Sul R - " + elemIdValue),
                            CreateDetailView(boxElem, "Leste", true, false, "Vista Leste R - " + elemIdValue),
                            CreateDetailView(boxElem, "Oeste", true, false, "Vista Oeste R - " + elemIdValue),
                            Create3DView(boxElem, true, false, "Vista 3D R - " + elemIdValue)});

                        dict.Add("IsolatedRotated", new List<View> {
                            CreateDetailView(boxElem, "Superior", true, true, "Vista Superior RI - " + elemIdValue),
                            CreateDetailView(boxElem, "Norte", true, true, "Vista Norte RI - " + elemIdValue),
                            CreateDetailView(boxElem, "Sul", true, true, "Vista Sul RI - " + elemIdValue),
                            CreateDetailView(boxElem, "Leste", true, true, "Vista Leste RI - " + elemIdValue),
                            CreateDetailView(boxElem, "Oeste", true, true, "Vista Oeste RI - " + elemIdValue),
                            Create3DView(boxElem, true, true, "Vista 3D RI - " + elemIdValue)});
                    }

                    tx.Commit();
                }

                // Called only after Commit, so the window receives views that already exist in the
                // document.
                App.thisApp.ShowViewWindow(dict);

                return Result.Succeeded;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return Result.Cancelled;
            }
            catch (LocationNotFoundException ex)
            {
                TaskDialog.Show("Erro", ex.Message);
                return Result.Failed;
            }
            catch (Exception ex)
            {
                // Any other failure, including a FormatException from GetViewNumber, is passed
                // back to Revit through message.
                message = ex.Message;
                return Result.Failed;
            }
        }

        private Element SelectedElement()
        {
            // The filter restricts picking to model-category elements.
            Reference reference = DocInfo.UIDoc.Selection.PickObject(ObjectType.Element, new CategoryTypeSelectionFilter(CategoryType.Model));
            ElementId elemId = reference.ElementId;
            return DocInfo.Doc.GetElement(elemId);
        }

        /// <summary>
        /// Builds an isometric 3D view whose section box is the element's plain or rotated box,
        /// optionally isolating the element.
        /// </summary>
        private View3D Create3DView(BoxElement boxElem, bool rotateFlag, bool isolateFlag, string defaultViewName)
        {
            BoundingBoxXYZ bbox;

            if (rotateFlag)
            {
                bbox = boxElem.RotatedBBox;
            }
            else
            {
                bbox = boxElem.BBox;
            }

            ElementId viewTypeId = Collector.GetViewTypeIdFromDocument(DocInfo.Doc, ViewFamily.ThreeDimensional);
            View3D view3d = View3D.CreateIsometric(DocInfo.Doc, viewTypeId);
            view3d.IsSectionBoxActive = true;
            view3d.SetSectionBox(bbox);

            // Clearing the template first means the display style, detail level and scale set next
            // are not controlled by a template.
            view3d.ViewTemplateId = ElementId.InvalidElementId;
            view3d.DisplayStyle = DisplayStyle.Realistic;
            view3d.DetailLevel = ViewDetailLevel.Fine;
            view3d.Scale = 50;
            view3d.Name = SetViewName(defaultViewName, ViewType.ThreeD);

            if (isolateFlag)
            {
                IsolateElementInView(boxElem.Elem, view3d);
            }

            return view3d;
        }

        /// <summary>
        /// Builds a detail section looking at the element from one named direction. With
        /// rotateFlag, it uses the element's own axes and rotated box; otherwise it uses the world
        /// axes and plain box.
        /// </summary>
        private ViewSection CreateDetailView(BoxElement boxElem, string direction, bool rotateFlag, bool isolateFlag, string defaultViewName)
        {
            BoundingBoxXYZ bbox;
            XYZ basisX, basisY, basisZ;

            if (rotateFlag)
            {
                bbox = boxElem.RotatedBBox;
                basisX = boxElem.XDir;
                basisY = boxElem.YDir;
                basisZ = boxElem.ZDir;
            }
            else
            {
                bbox = boxElem.BBox;
                basisX = XYZ.BasisX;
                basisY = XYZ.BasisY;
                basisZ = XYZ.BasisZ;
            }

            BoundingBoxXYZ direcBBox;

            // Half-extents of the chosen box. The section box below is centred on zero in its own
            // transform's coordinates, so each side spans minus to plus these values.
            double x = (bbox.Max.X - bbox.Min.X) / 2;
            double y = (bbox.Max.Y - bbox.Min.Y) / 2;
            double z = (bbox.Max.Z - bbox.Min.Z) / 2;

            // The half-extents are reordered per direction so the box's local X, Y and Z take the
            // matching world extents. Example: a box 4 by 2 by 3 gives x=2, y=1, z=1.5, and Norte
            // gets Max (2, 1.5, 1) and Min (-2, -1.5, -1).
            switch (direction)
            {
                case "Leste":
                    // Each direction passes its own combination of negated or plain basis vectors
                    // to ChangeBoundingBoxViewDirection, which supplies the box's orientation.
                    direcBBox = BoxElement.ChangeBoundingBoxViewDirection(boxElem, basisX.Negate(), basisZ, basisY.Negate());
                    direcBBox.Max = new XYZ(y, z, x);
                    direcBBox.Min = new XYZ(-y, -z, -x);

                    break;
                case "Oeste":
                    direcBBox = BoxElement.ChangeBoundingBoxViewDirection(boxElem, basisX, basisZ, basisY);
                    direcBBox.Max = new XYZ(y, z, x);
                    direcBBox.Min = new XYZ(-y, -z, -x);

                    break;
                case "Norte":
                    direcBBox = BoxElement.ChangeBoundingBoxViewDirection(boxElem, basisY.Negate(), basisZ, basisX);
                    direcBBox.Max = new XYZ(x, z, y);
                    direcBBox.Min = new XYZ(-x, -z, -y);

                    break;
                case "Sul":
                    direcBBox = BoxElement.ChangeBoundingBoxViewDirection(boxElem, basisY, basisZ, basisX.Negate());
                    direcBBox.Max = new XYZ(x, z, y);
                    direcBBox.Min = new XYZ(-x, -z, -y);

                    break;
                case "Superior":
                    direcBBox = BoxElement.ChangeBoundingBoxViewDirection(boxElem, basisZ.Negate(), basisY.Negate(), basisX);
                    direcBBox.Max = new XYZ(x, y, z);
                    direcBBox.Min = new XYZ(-x, -y, -z);

                    break;
                default:
                    direcBBox = bbox;
                    direcBBox.Max = new XYZ(x, y, z);
                    direcBBox.Min = new XYZ(-x, -y, -z);
                    break;
            }

            ElementId viewFamilyTypeId = Collector.GetViewTypeIdFromDocument(DocInfo.Doc, ViewFamily.Detail);
            ViewSection viewSection = ViewSection.CreateDetail(DocInfo.Doc, viewFamilyTypeId, direcBBox);

            viewSection.ViewTemplateId = ElementId.InvalidElementId;
            viewSection.DisplayStyle = DisplayStyle.Realistic;
            viewSection.DetailLevel = ViewDetailLevel.Fine;
            viewSection.Scale = 50;
            viewSection.Name = SetViewName(defaultViewName, ViewType.Detail);

            if (isolateFlag)
            {
                IsolateElementInView(boxElem.Elem, viewSection);
            }
            else
            {
                // Section markers are hidden here too, since IsolateElementInView already hides
                // them on the isolated path.
                viewSection.SetCategoryHidden(new ElementId(BuiltInCategory.OST_Sections), true);
            }

            return viewSection;
        }

        /// <summary>
        /// Returns defaultName if no view of this type uses it. Otherwise it returns the next
        /// numbered copy, based on the last matching name in the collected list.
        /// </summary>
        private string SetViewName(string defaultName, ViewType viewType)
        {
            List<View> allViews = Collector.GetViewsOfType(DocInfo.Doc, viewType).Select(elem => DocInfo.Doc.GetElement(elem)).Cast<View>().ToList();

            // Only the name itself and its numbered copies match, so "Vista 3D - 123" is not taken
            // for a copy of "Vista 3D - 12".
            List<string> viewNames = allViews
                .Select(view => view.Name)
                .Where(name => name == defaultName || name.StartsWith(defaultName + " ("))
                .ToList();

            string name;
            if (viewNames.Count == 0)
            {
                name = defaultName;
            }
            else
            {
                // When numbered copies exist, only the last name in the list is inspected.
                // Example: matches "Vista Sul - 7" and "Vista Sul - 7 (1)" give a last name of
                // "(1)", so the result is "Vista Sul - 7 (2)".
                if (viewNames.Count == 1 && viewNames[0] == defaultName)
                {
                    // Only the base name exists, so numbering starts at (1).
                    name = defaultName + " (1)";
                }
                else
                {
                    string lastViewName = viewNames[viewNames.Count - 1];
                    int num = GetViewNumber(lastViewName);
                    // Keeps everything before the last "(" and appends the incremented number, so
                    // a last name "X (9)" becomes "X (10)".
                    name = lastViewName.Substring(0, lastViewName.LastIndexOf("(")) + "(" + (num + 1) + ")";
                }
            }

            return name;
        }

        /// <summary>
        /// Reads the number between the last "(" and the following ")". Example: "Vista 3D - 5
        /// (12)" yields 12. With no ")" after it, only the single character after "(" is parsed.
        /// </summary>
        private int GetViewNumber(string viewName)
        {
            int position = viewName.LastIndexOf("(") + 1;
            int end = viewName.IndexOf(")", position);
            string digits = end > position ? viewName.Substring(position, end - position) : viewName[position].ToString();
            // int.Parse throws on non-digit text, and that exception ends Execute with
            // Result.Failed.
            int num = int.Parse(digits);
            return num;
        }

        /// <summary>
        /// Runs its own transaction for the deletion, so it must be called when no other
        /// transaction is open. Each list is skipped when null.
        /// </summary>
        public static void DeleteUnusedViews()
        {
            if (ViewsToDelete != null && ViewsToDelete.Count > 0)
            {
                using (Transaction tx = new Transaction(DocInfo.Doc, "ToolBox: Deletar vistas não utilizadas"))
                {
                    tx.Start();
                    DocInfo.Doc.Delete(ViewsToDelete);
                    tx.Commit();
                }

                ViewsToDelete.Clear();
            }

            if (CreatedViews != null)
            {
                // Views are activated one after another, leaving the last one in the list as the
                // active view.
                foreach (View view in CreatedViews)
                {
                    DocInfo.UIDoc.ActiveView = view;
                }

                CreatedViews.Clear();
            }
        }

        /// <summary>
        /// Isolates the element temporarily and then makes that isolation permanent, so the other
        /// elements stay hidden in the saved view.
        /// </summary>
        private void IsolateElementInView(Element element, View view)
        {
            view.IsolateElementTemporary(element.Id);
            view.ConvertTemporaryHideIsolateToPermanent();

            // Only detail views get a visible crop box and hidden section markers; the 3D view is
            // left as is.
            if (view.ViewType != ViewType.ThreeD)
            {
                view.CropBoxVisible = true;
                view.SetCategoryHidden(new ElementId(BuiltInCategory.OST_Sections), true);
            }
        }
    }
}
