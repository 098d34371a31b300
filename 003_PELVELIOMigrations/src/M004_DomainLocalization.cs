/*
 * Rewrites ShortName and FullName on activity_types, and Name plus facilitator titles on
 * activity_categories, to fixed strings chosen by category id and level, then records version 4.
 * Category 0 uses the books list, category 2 levels 1 to 9, category 3 levels 1 to 6, and category
 * 1 gets one name pair for every row; levels outside these lists keep their old names.
 */
using System.Data.SqlServerCe;

namespace PELVELIO.Migrations
{
    public class M004_DomainLocalization : MigrationBase
    {
        public M004_DomainLocalization(SqlCeConnection connection)
            : base(connection)
        {
        }

        protected override void OnRun()
        {
            // Each entry fills {0} as both the name suffix and the quoted Level match: "3a" sets
            // ShortName 'Book3a' and FullName 'Book3a_Name' on category-0 rows whose Level is
            // '3a'.
            string[] books = { "1", "2", "3", "3a", "4", "5", "6", "7", "8" };
            string bookQueryFormatString = @"UPDATE activity_types
                                 SET activity_types.ShortName='Book{0}', activity_types.FullName='Book{0}_Name'
                               WHERE activity_types.activity_category_id=0 AND activity_types.Level='{0}'";

            string juniorYouthGroupBookQueryFormatString = @"UPDATE activity_types
                                 SET activity_types.ShortName='JuniorYouthGroupBook{0}', activity_types.FullName='JuniorYouthGroupBook{0}_Name'
                               WHERE activity_types.activity_category_id=2 AND activity_types.Level='{0}'";

            string childrensClassGradeQueryFormatString = @"UPDATE activity_types
                                 SET activity_types.ShortName='ChildrensClassGrade{0}', activity_types.FullName='ChildrensClassGrade{0}_Name'
                               WHERE activity_types.activity_category_id=3 AND activity_types.Level='{0}'";

            // Category 1 is not filtered by level, so every one of its types ends up with the same
            // ShortName and FullName.
            ExecuteNonQuery(@"UPDATE activity_types
                                 SET activity_types.ShortName='JuniorYouthGroup_ShortName', activity_types.FullName='JuniorYouthGroup'
                               WHERE activity_types.activity_category_id=1");

            foreach (string book in books)
            {
                ExecuteNonQuery(string.Format(bookQueryFormatString, book));
            }

            // Level is matched as text, so the integer c formats to '1' through '9'; category 2
            // gets names such as 'JuniorYouthGroupBook4'.
            for (int c = 1; c <= 9; c++)
            {
                ExecuteNonQuery(string.Format(juniorYouthGroupBookQueryFormatString, c));
            }

            for (int c = 1; c <= 6; c++)
            {
                ExecuteNonQuery(string.Format(childrensClassGradeQueryFormatString, c));
            }

            ExecuteNonQuery(@"UPDATE activity_categories
                                 SET activity_categories.Name='StudyCircle', activity_categories.FacilitatorTitle='Tutor', activity_categories.CoFacilitatorTitle='CoTutor'
                               WHERE activity_categories.id=0");

            // Ids 1 and 2 share one name and one pair of titles.
            ExecuteNonQuery(@"UPDATE activity_categories
                                 SET activity_categories.Name='JuniorYouthGroup', activity_categories.FacilitatorTitle='Animator', activity_categories.CoFacilitatorTitle='CoAnimator'
                               WHERE activity_categories.id=1 OR activity_categories.id=2");

            ExecuteNonQuery(@"UPDATE activity_categories
                                 SET activity_categories.Name='ChildrensClass', activity_categories.FacilitatorTitle='Teacher', activity_categories.CoFacilitatorTitle='CoTeacher'
                               WHERE activity_categories.id=3");
            UpdateVersion(4);
        }
    }
}
