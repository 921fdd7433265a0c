#region USING DIRECTIVES

using SYSLocalLibrary;
using System;
using System.IO;
using System.Reflection;

#endregion

namespace TORTEZA.FileSystemUIComponent
{
    /// <summary>
    /// Class used as the Presenter in our MVP Project. The Presenter 
    /// contains a reference back to the view.
    /// The Presenter will control the logic and keep the view 
    /// "Dumb". Most of the View functionality is by the Presenter
    /// calling and passing values to the View.
    /// </summary>
    internal class PreviewPresenter
    {
        #region CONSTRUCTORS


        /// <summary>
        /// We will create a default construtor and one that will allow
        /// us to pass in a reference to the view.  This is done so the
        /// Presenter can set/get form information.
        /// </summary>
        internal PreviewPresenter()
        { }

        /// <summary>
        /// Parameterized Constructor. We can instantiate the 
        /// Presenter by passing in the view as a parameter.
        /// </summary>
        /// <param name="p_objPreview">Reference to the View Object</param>
        internal PreviewPresenter(Preview p_objPreview)
        {
            this.m_objPreview = p_objPreview;
        }

        #endregion

        #region PRIVATE MEMBER VARIABLES
        /// <summary>
        /// Internal rather than private, so code outside this class can attach the view to the
        /// shared instance after it is created.
        /// </summary>
        internal Preview m_objPreview;
        #endregion

        #region METHODS

        #region Used for Localization of Forms

        /// <summary>
        /// Read Form Labels to Local Language File
        /// </summary>
        /// <param name="p_strDefaultNamespace">Default namespace of the resources</param>
        /// <param name="p_objAssembly">Assembly holding the resources</param>
        internal void ReadFormLabelsFromResourceFile(string p_strDefaultNamespace,
                                                    Assembly p_objAssembly)
        {
            // Every exception is swallowed, including a null m_objPreview. On failure the labels
            // keep whatever text they already had, and if the title lookup throws, the
            // close-button caption is not set either.
            try
            {
                // The resource manager is created once per presenter and then reused. Later calls
                // ignore the namespace and assembly they pass in.
                if (objResourceManager == null)
                {
                    objResourceManager = new ClassResourceManager(p_strDefaultNamespace, p_objAssembly);
                }
                ////Change title
                m_objPreview.PreviewLabel = objResourceManager.GetString(
                                                         "PREVIEW_LBL_TITLE",
                                                         Common.AppSettings.AppLanguage);
                /////change buttons
                m_objPreview.CloseBtn = objResourceManager.GetString(
                                              "PREVIEW_BTN_CLOSE",
                                              Common.AppSettings.AppLanguage);
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// GetPresenter GetPresenterInstance
        /// </summary>
        internal static PreviewPresenter GetPresenterInstance()
        {
            // Lazily creates the single shared instance on first call. There is no locking, so two
            // threads calling at once could each create one. The instance is built with the
            // default constructor, so m_objPreview stays null until a caller assigns it.
            if (objPreviewPresenter == null)
            {
                objPreviewPresenter = new PreviewPresenter();
            }
            return objPreviewPresenter;
        }

        /// <summary>
        /// Instance field, so each presenter has its own manager even though the presenter itself
        /// is shared.
        /// </summary>
        private SYSLocalLibrary.ClassResourceManager objResourceManager;
        private static PreviewPresenter objPreviewPresenter;
    }
}
