using System;
using System.Collections.Generic;

namespace br.ixvanor.produto.core.infra.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Runs the action on each item, in order.
        /// </summary>
        public static void Each<T>(this IEnumerable<T> itens, Action<T> acao)
        {
            foreach (var item in itens)
            {
                acao(item);
            }
        }

        /// <summary>
        /// The list split in consecutive parts of at most the given size: 4500 items in parts of
        /// 2000 give parts of 2000, 2000 and 500.
        /// </summary>
        public static List<List<T>> DividaListaDeObjetos<T>(this List<T> itens, int tamanho)
        {
            var partes = new List<List<T>>();
            for (var inicio = 0; inicio < itens.Count; inicio += tamanho)
            {
                partes.Add(itens.GetRange(inicio, Math.Min(tamanho, itens.Count - inicio)));
            }

            return partes;
        }
    }
}
