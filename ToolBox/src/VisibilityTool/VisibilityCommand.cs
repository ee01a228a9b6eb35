using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using ToolBox.Standard;
using ToolBox.VisibilityTool.Auxiliar;

namespace ToolBox.VisibilityTool
{
    /// <summary>
    /// Base dos comandos do VisibilityTool: alterna a visibilidade de uma categoria na vista ativa.
    /// </summary>
    public abstract class VisibilityCommand : IExternalCommand
    {
        private readonly CategoryObject categoryObject;

        protected VisibilityCommand(CategoryObject categoryObject)
        {
            this.categoryObject = categoryObject;
        }

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            DocInfo.Init(commandData);

            try
            {
                using (Transaction t = new Transaction(DocInfo.Doc, "ToolBox: Alternar visibilidade"))
                {
                    t.Start();

                    VisibilityToggle.ToggleVisibilityOfCategory(categoryObject);

                    t.Commit();
                }
                return Result.Succeeded;
            }
            catch (Exception e)
            {
                message = e.Message;
                return Result.Failed;
            }
        }
    }
}
