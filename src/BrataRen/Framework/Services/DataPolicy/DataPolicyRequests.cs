/*
 * Declares ten internal classes with no members, named after consent, terms, personal-data and
 * text requests.
 */
namespace BrataRen.Framework.Services.DataPolicy
{
  internal class AcceptToSRESTRequest { }
  internal class AcceptConsentRESTRequest { }
  internal class DenyConsentRESTRequest { }
  internal class ShowPersonalDataRequestRESTRequest { }
  internal class VerifyEmailForShowPersonalDataRESTRequest { }
  internal class DeletePersonalDataRequestRESTRequest { }
  internal class GetTextRESTRequest { }
  internal class GetLanguageContentRESTRequest { }
  internal class GetUserDataRESTRequest { }
  internal class RequestParameter { }
}
