using PRILALIO.Base;

namespace PRILALIO.Classes
{
    /// <summary>
    /// Get system control inputs: 
    /// </summary>
    public class GetSystemControlInputs : PRILALIOBase
    {
         private PRILALIOObject _PRILALIO;

         public GetSystemControlInputs() { }

         /// <summary>
         /// The parameterless constructor leaves _PRILALIO null, and only this one sets it.
         /// </summary>
         public GetSystemControlInputs(PRILALIOObject prilalio)
         {
             _PRILALIO = prilalio;
         }
    }
}
