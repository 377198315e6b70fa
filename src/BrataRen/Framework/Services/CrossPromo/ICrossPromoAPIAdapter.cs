/*
 * Internal contract for fetching cross-promo data: one call loads the configuration, one downloads
 * the creative a DownloadCreativeRequest describes. Both return void and report only through the
 * success or error delegate passed in.
 */
using BrataRen.Framework.Services.CrossPromo;

namespace BrataRen.Framework.Services.CrossPromo
{
  interface ICrossPromoAPIAdapter
  {
    void GetCrossPromoConfig( CrossPromoServiceConsts.InternalGetConfigSuccessHandler i_successHandler,
                              CrossPromoServiceConsts.InternalGetConfigErrorHandler i_errorHandler );

    void DownloadCrossPromoCreative( DownloadCreativeRequest request,
                                     CrossPromoServiceConsts.InternalGetDownloadSuccessHandler i_successHandler,
                                     CrossPromoServiceConsts.InternalGetDownloadErrorHandler i_errorHandler );
  }
}
