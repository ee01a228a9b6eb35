using Autodesk.Revit.DB;
using ToolBox.Standard;
using ToolBox.ViewGen.Exceptions;

namespace ToolBox.ViewGen.Auxiliar
{
    /// <summary>
    /// Classe responsável por armazenar informações necessárias sobre o elemento selecionado
    /// no ViewGen e calcula-las de acordo.
    /// </summary>
    public class BoxElement
    {
        /// <summary>
        /// Offset aplicado a Bounding Box do elemento para FINS DE VISUALIZAÇÃO, serve para que a bounding
        /// box não fique "grudado" no elemento.
        /// </summary>
        private const double Offset = 50;

        /// <summary>
        /// Elemento selecionado pelo usuário.
        /// </summary>
        public Element Elem { get; private set; }

        /// <summary>
        /// Eixo X da Bounding Box em questão.
        /// </summary>
        public XYZ XDir { get; private set; }

        /// <summary>
        /// Eixo Y da Bounding Box em questão.
        /// </summary>
        public XYZ YDir { get; private set; }

        /// <summary>
        /// Eixo Z da Bounding Box em questão.
        /// </summary>
        public XYZ ZDir { get; private set; }

        /// <summary>
        /// Eixo da direção da peça em questão.
        /// </summary>
        public XYZ ElementDirection { get; private set; }

        /// <summary>
        /// Bounding Box do elemento armazenada.
        /// </summary>
        public BoundingBoxXYZ BBox { get; private set; }

        /// <summary>
        /// Nova Bounding Box do elemento rotacionada para ajudar no caso de peças curvas.
        /// </summary>
        public BoundingBoxXYZ RotatedBBox { get; private set; }

        /// <summary>
        /// Identificador do Centróide do elemento selecionado
        /// </summary>
        public XYZ Centroid { get; private set; }

        /// <summary>
        /// Construtor da Classe BoxElement, instância as variáveis da classe necessárias
        /// para que a execução do ViewGen funcione corretamente e os cálculos sejão todos feitos corretamente.
        /// </summary>
        public BoxElement(Element element)
        {
            Elem = element;
            // A null view asks for the model bounding box; some elements only have one in a view,
            // which is why the active view is tried next.
            BBox = element.get_BoundingBox(null);
            if (BBox is null)
            {
                BBox = element.get_BoundingBox(DocInfo.ActiveView);
                if (BBox is null)
                {
                    throw new LocationNotFoundException("Uma referência estável ao elemento não pôde ser encontrada.");
                }
            }
            Centroid = GetBoundingBoxCenter(BBox);
            // Must run after Centroid is set, because RotateBoundingBox centres its transform on
            // it.
            RotatedBBox = AdjustBoundingBox();
            // The offset is applied last so that the centroid and the rotated box's depth come
            // from the unpadded box.
            OffsetBoundingBox(BBox, Offset);
        }

        /// <summary>
        /// Lógica de cálculo da direção do elemento baseado no local que o mesmo foi criado, permite
        /// que o elemento seja corretamente visualizado caso ele seja rotacionado no projeto ou em alguns casos
        /// caso a curva que representa o mesmo não seja uma reta.
        /// </summary>
        /// <returns>a Bounding Box já com as coordenadas calculadas</returns>
        private BoundingBoxXYZ AdjustBoundingBox()
        {
            BoundingBoxXYZ rotatedBoundingBox;
            // Only straight location lines set ElementDirection; for other elements it stays null,
            // so its readers must allow for that.
            if (Elem.Location is LocationCurve locationCurve && locationCurve.Curve is Line line)
            {
                XYZ start = line.GetEndPoint(0);
                XYZ end = line.GetEndPoint(1);
                ElementDirection = DefineElementDirectionOnXY(start, end);
                XDir = ElementDirection.Normalize();
                ZDir = XYZ.BasisZ;
                // X cross Z gives -Y, so the negation yields a right-handed frame; for X =
                // (1,0,0), YDir = (0,1,0).
                YDir = XDir.CrossProduct(ZDir).Normalize().Negate();
                rotatedBoundingBox = RotateBoundingBox(BBox);
                OffsetBoundingBox(rotatedBoundingBox, Offset);
            }
            else
            {
                XDir = XYZ.BasisX;
                YDir = XYZ.BasisY;
                ZDir = XYZ.BasisZ;
                // Shares the same instance as BBox, so the offset in the constructor also pads
                // this box.
                rotatedBoundingBox = BBox;
            }
            return rotatedBoundingBox;
        }

        /// <summary>
        /// Método utilitário para a AdjustBoundingBox, calcula a direção do elemento projetada
        /// no plano XY.
        /// </summary>
        /// <param name="startPoint">Ponto 1 da peça</param>
        /// <param name="endPoint">Ponto 2 da peça</param>
        /// <returns>direção da peça</returns>
        private XYZ DefineElementDirectionOnXY(XYZ startPoint, XYZ endPoint)
        {
            // Drops the slope so the box lies horizontal; start (0,0,0) and end (4,3,2) give
            // (4,3,0).
            if (startPoint.Z != endPoint.Z)
            {
                XYZ sharedPoint = new XYZ(endPoint.X, endPoint.Y, startPoint.Z);
                return sharedPoint - startPoint;
            }
            return endPoint - startPoint;
        }

        /// <summary>
        /// Método utilitário para a AdjustBoundingBox, age apenas para elementos que usam LocationCurve.
        /// </summary>
        /// <param name="boxXYZ">Bounding Box original do elemento</param>
        /// <returns>bounding box rotacionada e pronta para ser mostrada na preview.</returns>
        private BoundingBoxXYZ RotateBoundingBox(BoundingBoxXYZ boxXYZ)
        {
            Transform transform = Transform.Identity;

            transform.BasisX = XDir;
            transform.BasisY = YDir;
            transform.BasisZ = ZDir;
            transform.Origin = Centroid;
            BoundingBoxXYZ rotatedBoundingBox = new BoundingBoxXYZ();
            rotatedBoundingBox.Transform = transform;

            // Half-extents in the local frame: a 10 ft line gives width 5 and height 0.5, and
            // depth is half the original box's Z span.
            double width = ElementDirection.GetLength() / 2;
            double height = width * 0.1;
            double depth = (boxXYZ.Max.Z - boxXYZ.Min.Z) / 2;

            rotatedBoundingBox.Max = new XYZ(width, height, depth);
            rotatedBoundingBox.Min = new XYZ(-width, -height, -depth);
            return rotatedBoundingBox;
        }

        /// <summary>
        /// Método utilitário que generaliza o processo de adicionar um offset a qualquer bounding box
        /// baseado na referência da mesma.
        /// </summary>
        /// <param name="boxXYZ">Bounding box para aplicar o offset</param>
        /// <param name="offset">Offset para aplicar na bounding box</param>
        private void OffsetBoundingBox(BoundingBoxXYZ boxXYZ, double offset)
        {
            // Offset is in centimetres; 50 cm is about 1.64 ft in Revit's internal units, added on
            // each side of every axis.
            double increment = UnitUtils.ConvertToInternalUnits(offset, UnitTypeId.Centimeters);
            XYZ vectorIncrement = new XYZ(increment, increment, increment);

            XYZ previewMaxPoint = boxXYZ.Max;
            XYZ previewMinPoint = boxXYZ.Min;

            XYZ addVector = previewMaxPoint + vectorIncrement;
            XYZ minusVector = previewMinPoint - vectorIncrement;

            boxXYZ.Max = addVector;
            boxXYZ.Min = minusVector;
        }

        /// <summary>
        /// Método utilitário que retorna a direção da bounding box baseado em alguns parâmetros.
        /// </summary>
        static public BoundingBoxXYZ ChangeBoundingBoxViewDirection(BoxElement boxElem, XYZ viewDirection, XYZ upDirection, XYZ rightDirection)
        {
            // Only the orientation and origin are set; the caller must set Min and Max, because
            // they are left at their defaults here.
            Transform transform = Transform.Identity;
            transform.Origin = boxElem.Centroid;

            // The right, up and view directions are expected to be orthonormal, since they become
            // the transform basis as given.
            transform.BasisX = rightDirection;
            transform.BasisY = upDirection;
            transform.BasisZ = viewDirection;

            BoundingBoxXYZ rotatedBoundingBox = new BoundingBoxXYZ();
            rotatedBoundingBox.Transform = transform;

            return rotatedBoundingBox;
        }

        /// <summary>
        /// Calcula as coordenadas do centro do elemento (Centróide) que será levado em conta nos calculos
        /// da Bounding Box e do trim.
        /// </summary>
        private XYZ GetBoundingBoxCenter(BoundingBoxXYZ boxXYZ)
        {
            double minX = boxXYZ.Min.X;
            double minY = boxXYZ.Min.Y;
            double minZ = boxXYZ.Min.Z;

            double maxX = boxXYZ.Max.X;
            double maxY = boxXYZ.Max.Y;
            double maxZ = boxXYZ.Max.Z;

            double centX = (maxX + minX) / 2; //CENTROIDE X
            double centY = (maxY + minY) / 2; //CENTROIDE Y
            double centZ = (maxZ + minZ) / 2; //CENTROIDE Z

            XYZ centroid = new XYZ(centX, centY, centZ);
            return centroid;
        }
    }
}
