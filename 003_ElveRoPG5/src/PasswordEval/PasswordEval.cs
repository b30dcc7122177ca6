using System;


namespace ElveRo.PG5.PasswordEval
{
	/// <summary>
	/// Heuristic strength score; the value is unbounded and can be negative.
	/// </summary>
	public static class PasswordEval
	{
		#region Constants

		const int PointsPasswordLength		= 4;	// Bonus points for total length
		const int PointsUppercaseLetters		= 2;	// Bonus points for uppercase letters
		const int PointsLowercaseLetters		= 2;	// Bonus points for lowercase letters
		const int PointsDigits				= 4;	// Bonus points for numbers			
		const int PointsSymbols				= 6;	// Bonus points for symbols	
		const int PointsMiddleNumberOrSymbols= 2;	// Bonus points for numbers or symbols in the middle of the password
		const int PointsRequirements			= 2;	// Bonus points for complying with password requirements

		const int PointsLetterOnly			= -1;	// Deducted points if password all letters
		const int PointsDigitOnly			= -1;	// Deducted points if password all numbers
		const int PointsRepeatedChar			= -1;	// Deducted points for repeated chars

		const int PointsConsecUppercaseLetters		= -2;	// Deducted points for repeated uppercase letters
		const int PointsConsecLowercaseLetters		= -2;	// Deducted points for repeated lowercase letters
		const int PointsConsecDigits					= -2;	// Deducted points for repeated digits
		const int PointsSequentialChars				= -3;	// Deducted points for sequential characters



		#endregion

		
		/// <summary>
		/// Requires a non-null pwd; an empty string scores 0.
		/// </summary>
		public static int Eval(string pwd)
		{
			//variables
			int nUpperCount=0, nLowerCount=0, nNumberCount=0, nSymbolCount=0, nMidCharCount=0, nTrailingCharCount=0, nRequirements=0,
				nRepChar=0, nConsecUppercaseLetters=0, nConsecLowercaseLetters=0, nConsecDigits=0, nConsecChar=0, nSeqChar=0;

			// Letter-only starts false for an empty password, so no length penalty applies to it.
			bool bIsLetterOnly=(pwd.Length>0), bIsDigitOnly=true, bHasLetter=false;

			int nScore=0;			
			char cLastChar='\0';
			double nRepInc=0;
			bool bHadUpperCase = false, bHadLowerCase = false, bHadDigit = false;
			int nMajorityCount;

			// Score each character 
			for(int i=0; i<pwd.Length; i++)
			{
				char c = pwd[i];
				bool isLetter = char.IsLetter(c);
				bool isDigit  = char.IsDigit(c);
				// Separator characters such as spaces are counted neither as digits nor as
				// symbols.
				bool isSymbol = char.IsSeparator(c);
				bool isUpperCase = isLetter && char.IsUpper(c);
				bool isLowerCase = isLetter && char.IsLower(c);
				char lower = char.ToLower(c, System.Globalization.CultureInfo.CurrentCulture);

				if(isUpperCase) // UpperCase
					nUpperCount++;

				if(isLowerCase) // LowerCase
					nLowerCount++;
				
				if(isDigit) // Digit
					nNumberCount++;
				
				if (!isLetter && !isDigit && !isSymbol) // symbol
					nSymbolCount++;

				// Count non-letters after the first letter; trailing ones are subtracted later
				if(bHasLetter)
				{
					if(!isLetter)
					{
						// Non-letters after the first letter count as middle characters; the
						// trailing run is removed later, so only characters between letters earn
						// the bonus.
						nMidCharCount++;
						nTrailingCharCount++;
					}
					else
					{
						nTrailingCharCount=0;
					}
				}
				else
				{
					if(isLetter)
					{
						bHasLetter=true;
					}
				}

				bIsLetterOnly &= isLetter;
				bIsDigitOnly  &= isDigit;

				bool bFlag = false;

			
				// determine if the character is repeated

				for(int j=0; j<i; j++)
				{
					// Repeats are matched case-insensitively in the current culture.
					if (char.ToLower(pwd[j],System.Globalization.CultureInfo.CurrentCulture) == lower)
					{
						bFlag = true;

						// Closer repeats weigh more: in an 8-character password, a repeat 2
						// positions back adds 8/2 = 4.
						nRepInc+=(double)(pwd.Length)/(double)(i-j);
					}
				}

				// increment score if repeated
				if (bFlag)
				{
					nRepChar++;
				
					nRepInc*=2;

					// When every character is a repeat, the divisor would be zero, so the division
					// is skipped.
					if(nRepChar!=pwd.Length)
						nRepInc/=pwd.Length-nRepChar;

					// The total is rounded up after each repeated character, and it accumulates
					// across the whole password.
					nRepInc=(double)System.Math.Ceiling(nRepInc);
				
				}
				
				
				// Consecutive upper case characters
				if(isUpperCase)
				{
					if(bHadUpperCase)
						nConsecUppercaseLetters++;
					else
						bHadUpperCase=true;
				}					
				else
					bHadUpperCase=false;

				// Consecutive lower case characters
				if(isLowerCase)
				{
					if(bHadLowerCase)
						nConsecLowercaseLetters++;
					else
						bHadLowerCase=true;
				}					
				else
					bHadLowerCase=false;

				// Consecutive number characters
				if(isDigit)
				{
					if(bHadDigit)
						nConsecDigits++;
					else
						bHadDigit=true;
				}					
				else
					bHadDigit=false;
				

				// Sequential characters (123, 321, abc, cba ....)
				if(i>0)
				{
					// Neighbouring character codes one apart, rising or falling, count as
					// sequential; the penalty starts only once the run exceeds 2 steps.
					if(System.Math.Abs (lower - cLastChar) == 1)
					{
						nConsecChar ++;

						if(nConsecChar>2)
							nSeqChar++;
					}
					else
						nConsecChar=0;
				}				
				
				
				cLastChar=lower;
			}

			// Determine that password contains minimum requirements
			if(pwd.Length >= 8)
				nRequirements++;

			// Integer threeâ€‘quarters of the length, e.g. 10 characters gives 7, so a class needs
			// 8 or more to count.
			nMajorityCount = (pwd.Length*3)/4;

			// These points reward one character class dominating, not a mix of classes.
			if (nUpperCount > nMajorityCount )
			{
				nRequirements++;
			}
			if (nLowerCount > nMajorityCount )
			{
				nRequirements++;
			}
			if (nNumberCount > nMajorityCount )
			{
				nRequirements++;
			}
			if (nSymbolCount > nMajorityCount )
			{
				nRequirements++;
			}
			

			nScore=0;

			
			nScore += PointsPasswordLength * pwd.Length;

			// Add bonus points if password contains uppercase letters
			if (nUpperCount > 0)						
				nScore += PointsUppercaseLetters * (pwd.Length - nUpperCount);

			// Add bonus points if password contains lowercase letters
			if (nLowerCount > 0)						
				nScore += PointsLowercaseLetters * (pwd.Length - nLowerCount);

			// Add bonus points if password contains numeric characters
			if (bIsDigitOnly == false)				
				nScore += PointsDigits * nNumberCount;

			// Add bonus points if password contains symbol characters
			nScore += PointsSymbols * nSymbolCount;

			// Add bonus points if password contains mid-numeric/symbol characters
			nScore += PointsMiddleNumberOrSymbols * (nMidCharCount - nTrailingCharCount);

			// add bonus points for holding all required characters
			nScore += PointsRequirements * nRequirements;

			// Deduct points if password contains only letters
			if (bIsLetterOnly) 		
				nScore += PointsLetterOnly * pwd.Length;

			// Deduct points if password contains only numbers
			if (bIsDigitOnly)				
				nScore += PointsDigitOnly * pwd.Length;

			// Deduct points if password contains repeated characters
			nScore += PointsRepeatedChar * (int)nRepInc;

			// Deduct points for consecutive uppercase letters
			nScore += PointsConsecUppercaseLetters * nConsecUppercaseLetters;

			// Deduct points for consecutive lowercase letters
			nScore += PointsConsecLowercaseLetters * nConsecLowercaseLetters;

			// Deduct points for consecutive number characters
			nScore += PointsConsecDigits * nConsecDigits;

			// Deduct points for sequential characters 
			nScore += PointsSequentialChars * nSeqChar;

			return nScore;

		}
	}
}
