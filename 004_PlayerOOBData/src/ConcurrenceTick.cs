using System.Xml.Linq;

namespace PlayerOOB.Data
{
    public class ConcurrenceTick
    {
        /// <summary>
        /// Obtiene o establece si el resultado fue satisfactoriamente proesado 
        /// y no cuenta con errores.
        /// </summary>
        public bool IsTickOK { get; set; }

        public ConcurrenceTick()
        { }        
        /// <summary>
        /// A null element leaves IsTickOK false.
        /// </summary>
        public ConcurrenceTick(XElement parentCommon)
        {            
            if(parentCommon!=null)
            {
               LoadFromXml(  parentCommon );
            }
        }              
        /// <summary>
        /// Carga la información contenida en un nodo Xml.
        /// </summary>
        /// <param name="xml">
        /// Elemento Xml a procesar para obtener los datos.
        /// </param>                        
        public void LoadFromXml(XElement xml)
        {  try{
            // Any error while reading leaves IsTickOK unchanged.
            this.IsTickOK = XElementService.GetXElementBoolValue(xml.Element("status"));
            }
           catch{}
        }
    }
}
