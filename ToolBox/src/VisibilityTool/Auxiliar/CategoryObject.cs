using Autodesk.Revit.DB;

namespace ToolBox.VisibilityTool.Auxiliar
{
    /// <summary>
    /// Categoria alternada pelo VisibilityTool: a categoria de visibilidade da vista e a categoria
    /// dos elementos, que diferem nos cortes (a marca de corte é um OST_Viewers).
    /// </summary>
    public class CategoryObject
    {
        /// <summary>
        /// Nome no plural, usado nas mensagens ao usuário.
        /// </summary>
        private readonly string name;

        public BuiltInCategory VisibilityCategory { get; }

        public BuiltInCategory ModelCategory { get; }

        public CategoryObject(BuiltInCategory visibilityCategory, BuiltInCategory modelCategory, string name)
        {
            VisibilityCategory = visibilityCategory;
            ModelCategory = modelCategory;
            this.name = name;
        }

        public override string ToString() => name;
    }
}
