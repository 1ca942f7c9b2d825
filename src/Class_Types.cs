/*
 * Declares an empty public class with only a default constructor.
 */
namespace SurveyArea
{
    public class Class_Types
    {
        public Class_Types() { }




    }
}
