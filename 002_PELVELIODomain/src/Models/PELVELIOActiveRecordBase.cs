using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Castle.ActiveRecord;
using Castle.ActiveRecord.Queries;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.QueryParsers;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Search;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Search;
using NHibernate.Transform;
using System.Linq;
using StructureMap;
using System.Linq.Expressions;

namespace PELVELIO.Domain.Models
{
  public abstract class PELVELIOActiveRecordBase : ActiveRecordValidationBase, IModel
  {
    public virtual Guid Id { get; set; }

    /// <summary>
    /// Search for a type based on Lucene search string.
    /// Returns all instances if search string is empty.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="searchString">The search string.</param>
    /// <param name="sortBy">The property with which to order the results.</param>
    /// <param name="joinProperties">The join properties.</param>
    /// <param name="searchProperties">The search properties.</param>
    /// <returns></returns>
    public static IList<T> SearchFor<T>(string searchString, string sortBy, string[] joinProperties, params string[] searchProperties) where T : ActiveRecordBase
    {
      var pi = typeof (T).GetProperty(sortBy);
      PropertyAttribute sortProperty = Attribute.GetCustomAttribute(pi, typeof(PropertyAttribute)) as PropertyAttribute;


      var dc = DetachedCriteria.For(typeof(T));

      if (joinProperties != null)
      {
        dc.SetResultTransformer(Transformers.DistinctRootEntity);
        foreach (var joinProperty in joinProperties)
          dc.SetFetchMode(joinProperty, FetchMode.Eager);
      }

      #region 01: check if a search string was provided
      if (searchString == null || searchString.Trim() == "")
      {
        if (sortProperty != null)
          return ActiveRecordBase<T>.FindAll(dc, new NHibernate.Criterion.Order(sortBy, true));
        return ActiveRecordBase<T>.FindAll(dc).OrderBy(x => pi.GetValue(x, null)).ToArray();
      }

      #endregion

      #region 02: full text search
    
      string searchQuery = BuildQueryString(searchString, searchProperties);

      QueryParser parser = new QueryParser(Lucene.Net.Util.LuceneVersion.LUCENE_48, searchQuery, new StandardAnalyzer(Lucene.Net.Util.LuceneVersion.LUCENE_48));
      parser.AllowLeadingWildcard = true;

      Query hibQuery = parser.Parse(searchQuery);

      ISession session = ActiveRecordMediator.GetSessionFactoryHolder().CreateSession(typeof(T));
      IFullTextSession fullSession = Search.CreateFullTextSession(session);

      // join loading
      ICriteria criteria = dc.GetExecutableCriteria(fullSession);

      IFullTextQuery fullQuery = fullSession.CreateFullTextQuery(hibQuery, new Type[] { typeof(T) });
      fullQuery.SetCriteriaQuery(criteria);

      IList<T> returnedResult = new List<T>();
      // a query with too many clauses yields an empty result
      try
      {
        var unordered = fullQuery.List<T>();
        returnedResult = unordered.OrderBy(x => pi.GetValue(x, null)).ToArray();
      }
      catch (BooleanQuery.TooManyClausesException)
      {
      }
      #endregion
      
      return returnedResult;
    }

    public static IList<T> SearchFor<T>(string searchString, string sortBy, params string[] searchProperties) where T : ActiveRecordBase
    {
      return SearchFor<T>(searchString, sortBy, null, searchProperties);
    }

    public static IList<T> SearchFor<T>(Type type, string searchString, string sortBy, params string[] searchProperties)
    {
      var method = typeof(PELVELIOActiveRecordBase).GetMethod("SearchFor", new Type[]{typeof(string), typeof(string), typeof(string[])});
      MethodInfo generic = method.MakeGenericMethod(type);
      return (IList<T>)generic.Invoke(null, new object[] { searchString, sortBy, searchProperties });
    }

    /// <summary>
    /// Builds the lucene search string to look for hits in all given properties.
    /// </summary>
    /// <param name="searchString">The query tokens.</param>
    /// <param name="properties">The search properties.</param>
    /// <returns></returns>
    private static string BuildQueryString(string searchString, string[] properties)
    {
      StringBuilder query = new StringBuilder();
      var queryTokens = GetTokens(searchString);
      for (var i = 0; i < queryTokens.Count; i++)
      {
        // for each token add an AND clause
        if (i != 0)
          query.Append(" AND ");
        query.Append("(");
        // for each token add OR clauses for the properties
        for (var j = 0; j < properties.Length; j++)
          query.AppendFormat(" {0} {1}:{2}", j == 0 ? "" : "OR", properties[j], queryTokens[i]);
        query.Append(")");
      }
      return query.ToString();
    }

    /// <summary>
    /// Gets the search tokens for the provided search string.
    /// </summary>
    /// <param name="searchString">The search string.</param>
    /// <returns></returns>
    private static IList<string> GetTokens(string searchString)
    {
      var searchReturn = new List<string>();
      // remove leading and trailing whitespaces and escape query string
      searchString = searchString.Trim();
      searchString = QueryParser.Escape(searchString);
      // except for the ones in quotes, when they pair up; these are left in their un-escaped form
      if (searchString.Count(c => c == '"') % 2 == 0)
        searchString = searchString.Replace("\\\"", "\"");

      // regex: find all quoted strings or separate words
      var searchRegExPattern = @"""[^""]*""|\S+";
      foreach (Match m in Regex.Matches(searchString, searchRegExPattern))
      {
        var token = m.Value.Trim().ToLower();
        // quote titles with apostrophes
        if (token.Contains("'") || token.Contains("-"))
          token = string.Format(@"""{0}""", token);
        // wildcard each unfinished not-quoted search tokens, e.g. hous should find household
        if (token[0] != '\\' && !token.Contains('"') && !StandardAnalyzer.STOP_WORDS_SET.Contains(token))
          token = string.Format("*{0}*~", token);

        searchReturn.Add(token);
      }

      return searchReturn;
    }
  }
}
