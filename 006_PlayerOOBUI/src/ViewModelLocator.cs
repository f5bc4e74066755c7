/*
 * Fills the MVVM Light default SimpleIoc container once, in the static constructor, by mapping the
 * business-layer, configuration and translation interfaces to their implementations. It then
 * exposes that container through Ioc.
 */
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;
using PlayerOOB.UI.Model;
using PlayerOOB.UI.Model.ModelInterface;
using PlayerOOB.UI.Service;
using PlayerOOB.UI.Service.ServiceInterface;

namespace PlayerOOB.UI
{
    public class ViewModelLocator 
    {
        public static SimpleIoc Ioc
        {
            get ;
            set ;
        }


        static ViewModelLocator()
        {
            RegistroServicios(SimpleIoc.Default);
            RegistroViewModel(SimpleIoc.Default);
            // Assigned after the registrations, so code reading Ioc finds the services already
            // mapped.
            ViewModelLocator.Ioc = SimpleIoc.Default;
        }



        private static void RegistroServicios(SimpleIoc ioc)
        {
            ioc.Register<IBusinessLayer, BusinessLayer>();
            ioc.Register<IApaConfiguration, ApaConfiguration>();
            ioc.Register<ITranslateService, APATranslate>();
        }

        private static void RegistroViewModel(SimpleIoc ioc)
        {            
        }
    }
}
